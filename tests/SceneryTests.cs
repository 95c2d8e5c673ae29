/*
 * Exercises small scenery and UI scripts in isolation. Each test builds only the objects a script
 * needs, sets its public fields and runs one or a few frames. Positions, texts or flags are then
 * compared with values worked out from the inputs. AssertNear allows a thousandth of a unit where
 * rotations bring float error; exact equality is kept where a script copies or truncates values.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using FloatingStick = CyneVik.Utils.UI.IOStick;

namespace Tests
{
    /// <summary>The game's scenery and small UI scripts that stand on the engine alone, run in the player loop.</summary>
    public class SceneryTests : EngineTest
    {
        [Fact]
        public void CashCounterStepsUpAndDownBy600()
        {
            var go = new GameObject("Cash", typeof(Text), typeof(Animator));
            var counter = go.AddComponent<CashCounter>();

            counter.add = true;
            // The first frame already counts up, but only a little, between 1 and 30; two seconds
            // reach the 600 stop and the text shows it.
            Engine.Frame();
            Assert.InRange(counter.cash, 1, 30);
            Engine.Run(2);
            Assert.Equal(600, counter.cash);
            Assert.Equal("600", go.GetComponent<Text>().text);

            counter.sub = true;
            Engine.Run(2);
            Assert.Equal(0, counter.cash);
            Assert.Equal("0", go.GetComponent<Text>().text);
        }

        [Fact]
        public void FloatingStickGrowsShowsOnPressAndClampsTheKnob()
        {
            var go = new GameObject("Stick");
            // The object is built inactive so both transforms are set before the stick's start-up
            // code runs, which sizes the base to 150 and hides the knob.
            go.SetActive(false);
            var stick = go.AddComponent<FloatingStick>();
            stick.stickBaseTransform = new GameObject("Base", typeof(RectTransform)).transform;
            stick.stickTransform = new GameObject("Knob", typeof(RectTransform)).transform;
            go.SetActive(true);
            Assert.Equal(150f, ((RectTransform)stick.stickBaseTransform).sizeDelta.x);
            Assert.False(stick.stickTransform.gameObject.activeSelf);

            var data = new PointerEventData(null) { position = new Vector2(100, 100), pressPosition = new Vector2(100, 100) };
            stick.OnPointerDown(data);
            Assert.True(stick.stickBaseTransform.gameObject.activeSelf && stick.stickTransform.gameObject.activeSelf);
            // Dragging 900 units up from the press at (100, 100) moves the knob only to y 137.5,
            // while the base stays at the press point.
            data.position = new Vector2(100, 1000);
            stick.OnDrag(data);
            Assert.Equal(new Vector3(100, 137.5f, 0), stick.stickTransform.position);
            Assert.Equal(new Vector3(100, 100, 0), stick.stickBaseTransform.position);
            stick.OnPointerUp(data);
            Assert.False(stick.stickBaseTransform.gameObject.activeSelf || stick.stickTransform.gameObject.activeSelf);
        }

        [Fact]
        public void ListIsSwitchedOnAtStart()
        {
            var a = new GameObject("A"); a.SetActive(false);
            var b = new GameObject("B"); b.SetActive(false);
            var starter = Add<OnStartEnableAllInList>();
            starter.gameobjects_enabled_in_start = new List<GameObject> { a, b };
            Assert.False(a.activeSelf);
            Engine.Frame();
            Assert.True(a.activeSelf && b.activeSelf);
        }

        [Fact]
        public void RainSplashesStayAheadOfTheCameraAtTheirHeight()
        {
            var cam = new GameObject("Cam").transform;
            cam.position = new Vector3(10, 5, 0);
            cam.eulerAngles = new Vector3(45, 90, 0);
            var splash = Add<RainSplashPositioner>();
            splash.cam = cam;
            splash.offset = 3;
            splash.transform.position = new Vector3(0, 2, 0);
            Engine.Frame();
            // The camera at (10, 5, 0) looks along +x, pitched 45 degrees down. The splash lands 3
            // ahead on the flattened forward, x 13 rather than about 12.1, and keeps its own
            // height 2.
            AssertNear(new Vector3(13, 2, 0), splash.transform.position);
        }

        [Fact]
        public void SunReflectionMirrorsTheSunOntoTheWater()
        {
            var sun = new GameObject("Sun").transform; sun.position = new Vector3(0, 100, 100);
            var cam = new GameObject("Cam").transform; cam.position = new Vector3(0, 10, 0);
            var reflection = Add<SUNReflection>();
            reflection.sunTransform = sun;
            reflection.camTransform = cam;
            Engine.Frame();

            // The reflection sits one unit from the camera toward the sun's horizontal direction,
            // +z here, at the camera's height 10.
            AssertNear(new Vector3(0, 10, 1), reflection.transform.position);
        }

        [Fact]
        public void SkyDomeFollowsTheMainCameraAtGroundLevel()
        {
            var cam = Add<Camera>("Main");
            cam.tag = "MainCamera";
            var dome = Add<SkyDome>();
            Engine.Frame();
            cam.transform.position = new Vector3(3, 7, 4);
            Engine.Frame();
            Assert.Equal(new Vector3(3, 0, 4), dome.transform.position);
        }

        [Fact]
        public void SunSitsFarBackAlongTheLightFacingAsTheCamera()
        {
            var light = Add<Light>("Light");
            light.transform.eulerAngles = new Vector3(90, 0, 0);
            var cam = new GameObject("Cam").transform;
            cam.position = new Vector3(1, 2, 3);
            cam.eulerAngles = new Vector3(10, 20, 0);
            var sun = Add<Sun>();
            sun.directionalLight = light;
            sun.camTransform = cam;
            Engine.Frame();
            // A light pitched 90 degrees points straight down, so the sun goes 2490 units up from
            // the camera at (1, 2, 3), reaching y 2492. It also takes the camera's rotation.
            AssertNear(new Vector3(1, 2492, 3), sun.transform.position);
            AssertNear(cam.eulerAngles, sun.transform.eulerAngles);
        }

        [Fact]
        public void TestRigThrowsItsBodyOntoTheTarget()
        {
            var rig = Add<Test>("Rig");
            rig.body = Add<Rigidbody>("Body");
            rig.target = new GameObject("Target").transform;
            rig.target.position = new Vector3(10, 0, 0);
            rig.Reset();
            rig.Run();
            // The i == 0 term forces one frame even if the body begins at y 0 after Reset; the cap
            // of 200 frames stops a throw that never lands.
            for (int i = 0; i < 200 && (i == 0 || rig.body.transform.position.y > 0); i++) Engine.Frame();
            Assert.InRange(rig.body.transform.position.x, 9.7f, 10.3f);
        }

        [Fact]
        public void TriggerCubeLogsTaggedCubesPassingThrough()
        {
            var zone = Add<BoxCollider>("Zone");
            zone.isTrigger = true;
            zone.gameObject.AddComponent<TestTriggerCube>();
            var cube = Add<Rigidbody>("Cube");
            cube.isKinematic = true;
            cube.gameObject.AddComponent<BoxCollider>();
            cube.tag = "cube1";
            cube.transform.position = new Vector3(10, 0, 0);
            Engine.Frame();

            cube.transform.position = Vector3.zero;
            Engine.Frame();
            cube.transform.position = new Vector3(10, 0, 0);
            Engine.Frame();
            // Entering and leaving log one line each. The exit line starts with a space, and the
            // list is compared exactly.
            Assert.Equal(new[] { "enter cube1", " exit cube1" }, log);
        }

        [Fact]
        public void WaterJumpsOnlyWhenThePlayerCrossesAWholeUnit()
        {
            var player = new GameObject("Player").transform;
            player.position = new Vector3(2.7f, 0, -3.4f);
            var water = Add<WaterMover>();
            water.charTrans = player;
            water.transform.position = new Vector3(0, -1, 0);
            // The first frame records the player's whole-unit cell without moving the water. Going
            // from 2.7 to 2.2 and from -3.4 to -3.9 truncates to the same cell, 2 and -3, so
            // nothing changes.
            Engine.Frame();
            player.position = new Vector3(2.2f, 0, -3.9f);
            Engine.Frame();
            Assert.Equal(new Vector3(0, -1, 0), water.transform.position);

            player.position = new Vector3(5.5f, 0, 1.2f);
            Engine.Frame();
            // Crossing to (5.5, 1.2) truncates to (5, 1), and the water jumps there, keeping its y
            // of -1.
            Assert.Equal(new Vector3(5, -1, 1), water.transform.position);
        }

        [Fact]
        public void CameraRigIsBuiltAndFollowsItsSettings()
        {
            var cam = Add<Camera>("Cam");
            cam.transform.position = new Vector3(1, 2, 3);
            var producer = cam.gameObject.AddComponent<CameraProdusser>();
            var p = producer._cameraPropertys;
            p._height = 5; p._angle = 30; p._rot_around = 90; p._distance = 10; p._cam_fov = 40;
            producer._my_prefs.create_structure = true;
            Engine.Frame();
            // Two frames run before the checks; by then the builder has removed itself from the
            // camera.
            Engine.Frame();

            Assert.Null(cam.GetComponent<CameraProdusser>());
            var rig = cam.transform.root;
            // The rig is the root CameraProdusser, its child hight, then rotatorXY holding the
            // camera, each named exactly.
            Assert.Equal("CameraProdusser/hight/rotatorXY", rig.name + "/" + rig.GetChild(0).name + "/" + cam.transform.parent.name);
            Assert.Equal(new Vector3(1, 2, 3), rig.position);
            // Settings map one to one: height to the child's local y, angle and rot_around to the
            // rotator's x and y, distance to the camera's local -z, and cam_fov to the field of
            // view. The root takes the camera's original position.
            Assert.Equal(new Vector3(0, 5, 0), rig.GetChild(0).localPosition);
            AssertNear(new Vector3(30, 90, 0), cam.transform.parent.localEulerAngles);
            Assert.Equal(new Vector3(0, 0, -10), cam.transform.localPosition);
            Assert.Equal(40f, cam.fieldOfView);
        }

        [Fact]
        public void CameraRigSavesAndRecallsAPreset()
        {
            var cam = Add<Camera>("Cam");
            var producer = cam.gameObject.AddComponent<CameraProdusser>();
            producer._cameraPropertys._height = 5;
            producer._my_prefs.create_structure = true;
            Engine.Run(0.04f);
            var rig = cam.transform.root.GetComponent<CameraProdusser>();
            rig.transform.position = new Vector3(1, 2, 3);
            // Saving a preset stores the rig position (1, 2, 3) and height 5 as preset 0.
            rig._newPreset = true;
            Engine.Frame();

            rig.transform.position = new Vector3(9, 9, 9);
            rig._cameraPropertys._height = 8;
            Engine.Frame();
            // With no preset in use, a new height of 8 is applied live.
            Assert.Equal(8f, rig.transform.GetChild(0).localPosition.y);
            rig.presets._presets[0].use_this = true;
            Engine.Run(0.04f);
            // use_this restores the saved position and height.
            Assert.Equal(new Vector3(1, 2, 3), rig.transform.position);
            Assert.Equal(5f, rig.transform.GetChild(0).localPosition.y);
            rig._cameraPropertys._height = 7;
            Engine.Frame();
            // Edits after the recall change only the live rig; the preset keeps 5.
            Assert.Equal(5f, rig.presets._presets[0].valuses._height);
        }

        static void AssertNear(Vector3 expected, Vector3 actual)
        {
            Assert.True(Vector3.Distance(expected, actual) < 1e-3f, $"expected {expected}, got {actual}");
        }
    }
}
