/*
 * Tests UI and helper scripts that need only the engine. Each runs on a fresh object from Add or
 * new GameObject, calls its public methods and reads the objects it switches. Where a component
 * reads its fields as it starts, the fields are set first and a frame or activation follows.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The game's scripts that stand on the engine alone, run in the player loop.</summary>
    public class WidgetTests : EngineTest
    {
        [Fact]
        public void WindowOpensAndClosesOnceThroughItsTriggers()
        {
            var window = Add<BlackScreenWindow>();
            // One frame lets the window finish starting before it is opened.
            Engine.Frame();
            int before = 0;

            window.OpenWindow();
            window.CloseWindow(() => before++);
            // Closing twice runs the callback once, because the second close of a closed window
            // does not call it.
            window.CloseWindow(() => before++);

            Assert.False(window.IsOpenWindow());
            Assert.Equal(1, before);
        }

        [Fact]
        public void SettingsToggleSwapsSkinsAndCallsItsEvents()
        {
            var toggle = Add<SettingsMenuToggle>();
            var refs = toggle.toggleRefs;
            refs.onPart.active = new GameObject("OnActive"); refs.onPart.passive = new GameObject("OnPassive");
            refs.offPart.active = new GameObject("OffActive"); refs.offPart.passive = new GameObject("OffPassive");
            string called = "";
            toggle.Do_On.AddListener(() => called += "on ");
            toggle.Do_Off.AddListener(() => called += "off ");

            toggle.SetToggleValue(true);
            Assert.True(refs.onPart.active.activeSelf);
            // On true, the on part shows its active object and the off part its passive one; false
            // swaps both.
            Assert.True(refs.offPart.passive.activeSelf);
            toggle.SetToggleValue(false);
            Assert.False(refs.onPart.active.activeSelf);
            Assert.True(refs.offPart.active.activeSelf);
            // PressOn with the value already held, then a refresh, keeps the same skins and fires
            // no event, so the string holds exactly one on and one off.
            toggle.PressOn(false);
            toggle.RefreshSkinToggle();
            Assert.False(refs.onPart.active.activeSelf);
            Assert.True(refs.offPart.active.activeSelf);

            Assert.Equal("on off ", called);
        }

        [Fact]
        public void MenuButtonSwapsSkinsOnChangeAndFiresItsEvent()
        {
            var button = Add<MainMenuButton_Type1>();
            button.myRefs.ActiveObj = new GameObject("Active");
            button.myRefs.DeactiveObj = new GameObject("Inactive");
            int clicks = 0;
            button.DoOnClick.AddListener(() => clicks++);

            // A new GameObject starts active, so DeactiveObj is switched off first; otherwise the
            // check that SetActive(false) turns it on would prove nothing.
            button.myRefs.DeactiveObj.SetActive(false);
            button.SetActive(false);
            Assert.False(button.myRefs.ActiveObj.activeSelf);
            Assert.True(button.myRefs.DeactiveObj.activeSelf);
            button.SetActive(true);
            Assert.True(button.myRefs.ActiveObj.activeSelf);
            Assert.False(button.myRefs.DeactiveObj.activeSelf);
            button.SetActive(false);
            Assert.False(button.myRefs.ActiveObj.activeSelf);
            button.DoMyEvent();
            Assert.Equal(1, clicks);
        }

        [Fact]
        public void TabPageComesForwardWhileItsToggleIsOn()
        {
            var bar = new GameObject("Tabs").transform;
            var tabs = new TabrectLastSetter[3];
            for (int i = 0; i < 3; i++)
            {
                tabs[i] = Add<TabrectLastSetter>("Tab" + i, bar);
                tabs[i].my_def_id = i;
                tabs[i].my_toggle = tabs[i].gameObject.AddComponent<Toggle>();
                tabs[i].my_frame = new GameObject("Page" + i, typeof(RectTransform)).GetComponent<RectTransform>();
            }

            tabs[0].my_toggle.isOn = true;
            tabs[0].SetPageSibling();
            tabs[1].SetPageSibling();

            // Of three siblings, the tab whose toggle is on moves to the last index, 2, with its
            // page at the anchored origin. Tab 1 is off, keeps index 1, and its page is moved to
            // -10000 on y.
            Assert.Equal(2, tabs[0].transform.GetSiblingIndex());
            Assert.Equal(Vector2.zero, tabs[0].my_frame.anchoredPosition);
            Assert.Equal(1, tabs[1].transform.GetSiblingIndex());
            Assert.Equal(-10000f, tabs[1].my_frame.anchoredPosition.y);
        }

        [Fact]
        public void CameraOrbitStartsAboveItsPointAndTurns()
        {
            var point = new GameObject("Point").transform;
            point.position = new Vector3(5, 0, 7);
            var go = new GameObject("Cam");
            // The object stays inactive while the component is added, so its start-up runs on
            // activation, after lookAtPoint and speed are set.
            go.SetActive(false);
            var orbit = go.AddComponent<CameraOrbit>();
            orbit.lookAtPoint = point;
            orbit.speed = 1f;

            go.SetActive(true);
            Assert.Equal(new Vector3(5, 2, 7), go.transform.position);
            Engine.Run(0.2f);
            // It starts 2 units above the point, so (5, 0, 7) gives (5, 2, 7). At speed 1, 0.2
            // seconds turns it 10 degrees about y, a rate of 50 degrees a second, checked to one
            // decimal.
            Assert.Equal(10f, go.transform.eulerAngles.y, 1);
        }

        [Fact]
        public void ThrowSpeedLandsOnTheTarget()
        {
            float v = ThrowableUtils.GetForceThrow(Vector3.zero, new Vector3(10, 0, 0), 60);
            // The range formula v² · sin(2θ) / g at 60 degrees, with sin 120° ≈ 0.866, turns the
            // returned speed back into a distance, which must be 10 within three decimals.
            float range = v * v * Mathf.Sin(2 * 60 * Mathf.Deg2Rad) / -Physics.gravity.y;
            Assert.Equal(10f, range, 3);
        }

        [Fact]
        public void StickSizesToMillimetresAndClampsTheKnob()
        {
            Screen.dpi = 96;
            var stick = Add<IOStick>();
            stick.stickBaseTransform = new GameObject("Base", typeof(RectTransform), typeof(Image)).transform;
            stick.stickTransform = new GameObject("Knob", typeof(RectTransform), typeof(Image)).transform;
            Engine.Frame();

            var size = stick.stickBaseTransform.GetComponent<RectTransform>().sizeDelta.x;
            // At 96 dpi a 35 mm base is 35 × 96 / 25.4 ≈ 132.3 pixels wide; the check converts
            // back to millimetres.
            Assert.Equal(35f, size * 25.4f / Screen.dpi, 2);

            var data = new UnityEngine.EventSystems.PointerEventData(null) { position = new Vector2(100, 100) };
            stick.OnPointerDown(data);
            data.pressPosition = data.position;
            data.position = new Vector2(1000, 100);
            stick.OnDrag(data);
            // The pointer goes 900 pixels right of where it went down, but the knob stops at a
            // third of the base width, about 44.1, so its x is about 144.1.
            Assert.Equal(100 + size / 3, stick.stickTransform.position.x, 2);
            stick.OnPointerUp(data);
            // Releasing hides the knob.
            Assert.False(stick.stickTransform.gameObject.activeSelf);
        }
    }
}
