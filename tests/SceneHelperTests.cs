/*
 * Checks helper scripts as the scene wires them: followers of the player camera, menu buttons and
 * tabs, and timed toasts. Also covers components built by hand and driven with SendMessage, the
 * way editor tools or animation events call them.
 */
using System.Linq;
using CyneVik.Utils;
using PROJECT.Scripts;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The scene's helpers as the scene joins them, and the editor tools as the editor calls them.</summary>
    public class SceneHelperTests : EngineTest
    {
        /// <summary>
        /// GameObject.Find returns null for a missing path, so a wrong scene path fails here with a
        /// null reference.
        /// </summary>
        static Transform Find(string path) => GameObject.Find(path).transform;

        [Fact]
        public void TheSeaSkySunAndRainFollowThePlayerAndTheFloorsBob()
        {
            StartGame();
            Engine.Frame();
            // One frame after start, the menu camera sits at (0, 2, 0) and has already turned
            // about y.
            Assert.Equal(new Vector3(0, 2, 0), Find("MenuCamera").position);
            Assert.True(Find("MenuCamera").eulerAngles.y > 0);
            float floorY = Find("Floor(Clone)").position.y;

            Click("Canvas/MainMenuWindow/Play");
            SimpleSingleton<WeatherManager>.Instance.rainy = true;
            SimpleSingleton<WeatherManager>.Instance.cloudiness = 0.9f;
            Input.SetKey(KeyCode.W, true);
            Engine.Run(1);
            Input.SetKey(KeyCode.W, false);
            Transform camera = Player.Instance.fpsCamera.transform;
            Vector3 at = camera.position;
            Assert.True(at.z > 1);
            // The sea snaps to whole units of the camera's x and z, truncated by the int casts, at
            // height 0.5; the sky dome follows exactly at ground level.
            Assert.Equal(new Vector3((int)at.x, 0.5f, (int)at.z), Find("Sea").position);
            Assert.Equal(new Vector3(at.x, 0, at.z), Find("SkyDome").position);
            Assert.Equal(at + camera.forward, Find("SunReflection").position);
            // The rain splash keeps two units ahead of the camera on z, checked to three decimals.
            Assert.Equal(at.z + 2, SimpleSingleton<WeatherManager>.Instance.splashChar.transform.position.z, 3);
            Assert.NotEqual(floorY, Find("Floor(Clone)").position.y);
        }

        [Fact]
        public void MenuButtonsCallTheirEventInThePresetColourAndTabsShowTheirPage()
        {
            StartGame();
            GameObject settings = GameObject.Find("Canvas/MainMenuWindow/Settings");
            Assert.Equal(new Color(1, 0.8f, 0.4f), settings.GetComponent<Image>().color);
            settings.SendMessage("DoMyEvent");
            Assert.True(BaseUIManager.Instance.SettingsWindow.IsOpenWindow());

            Click("Canvas/Shop/Tabs/Tab1/Toggle");
            // A hidden tab page is moved to y -10000 rather than disabled, and the shown page
            // returns to the origin.
            Assert.Equal(new Vector2(0, -10000), Find("Canvas/Shop/Tabs/Tab0/Page").GetComponent<RectTransform>().anchoredPosition);
            Assert.Equal(Vector2.zero, Find("Canvas/Shop/Tabs/Tab1/Page").GetComponent<RectTransform>().anchoredPosition);
        }

        [Fact]
        public void AToastClosesAfterItsLifeAndIsDestroyedByItsAnimation()
        {
            StartGame();
            Click("Canvas/MainMenuWindow/Play");
            TopMessagingInfoController.Instance.ShowMessage("+1 Planks");
            var toast = All<BaseMessageInfoUI>().Single();
            // The toast is still open at 1.4 seconds and closed by 1.6, so its life lies between
            // the two.
            Engine.Run(1.4f);
            Assert.True(toast.IsOpenWindow());
            Engine.Run(0.2f);
            Assert.False(toast.IsOpenWindow());
            // Closing does not destroy the toast; the DestroyMessageObj message, as its animation
            // sends it, removes it after a frame.
            toast.gameObject.SendMessage("DestroyMessageObj");
            Engine.Frame();
            Assert.False(toast);
        }

        [Fact]
        public void TestResetsItsBodyAndThrowsItAtItsTarget()
        {
            Test test = Add<Test>();
            test.body = Add<Rigidbody>("Body");
            test.target = new GameObject("Target").transform;
            test.target.position = new Vector3(10, 0, 0);
            test.initPos = new Vector3(0, 1, 0);
            // Reset makes the body kinematic and puts it at initPos, one unit up, so the wait
            // below starts above y 0.
            test.gameObject.SendMessage("Reset");
            Assert.True(test.body.isKinematic);
            Assert.Equal(test.initPos, test.body.position);

            test.gameObject.SendMessage("Run");
            while (test.body.position.y > 0)
                Engine.Frame();
            Assert.InRange(test.body.position.x, 9, 12);
            Assert.Equal(0, test.body.position.z, 3);
        }

        [Fact]
        public void PoolFillsItsCopiesAndSwitchesOneOn()
        {
            StartGame();
            Pool pool = Add<Pool>();
            pool.numOfPickables = 2;
            pool.pickable = Add<Rigidbody>("Barrel").gameObject;
            pool.pickable.AddComponent<Pickable>();
            Engine.Frame();
            // Called in this order: the copies are made, then one of the two is switched on,
            // leaving the second inactive.
            pool.gameObject.SendMessage("InstantiatePickables");
            pool.gameObject.SendMessage("ActivatePickable");
            var copies = Engine.AllObjects().Where(g => g.name == "Barrel(Clone)").ToList();
            Assert.Equal(2, copies.Count);
            Assert.Equal(new[] { true, false }, copies.Select(c => c.activeSelf));
            Assert.Equal("Pickable", copies[0].tag);
        }

        [Fact]
        public void InventorySlotsTakeTheirSiblingIndex()
        {
            Transform row = new GameObject("Row").transform;
            Add<InventorySlot>("Slot0", row);
            InventorySlot slot = Add<InventorySlot>("Slot1", row);
            InventorySlotUI slotUI = Add<InventorySlotUI>("Slot2", row);
            Engine.Frame();
            // Each slot index is its position among the row's children, whether the child is an
            // InventorySlot or an InventorySlotUI.
            Assert.Equal(1, slot.slotIndex);
            Assert.Equal(2, slotUI.slotIndex);
        }
    }
}
