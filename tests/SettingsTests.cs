/*
 * Checks that settings and controls in the running scene reach the systems they drive and survive
 * a restart. Volume, language, sensitivity, stick size and key bindings are changed through the
 * settings window's widgets, then read back after Restart. The touch stick, touch pad and shop
 * tabs are driven through event-system clicks and drags.
 */
using System;
using PROJECT.Scripts;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>Settings and controls, and the shop button, through the game's own scene.</summary>
    public class SettingsTests : EngineTest
    {
        /// <summary>
        /// Both helpers throw if the path is missing. KeyOf reads the label that shows a button's
        /// bound key.
        /// </summary>
        static T Get<T>(string path) where T : Component => GameObject.Find(path).GetComponent<T>();
        static string KeyOf(string button) => Get<Text>("Canvas/SettingsWindow/Keys/" + button + "/Key").text;

        [Fact]
        public void VolumeIsKeptAndFocusLossMutesUntilItComesBack()
        {
            StartGame();
            Get<Slider>("Canvas/SettingsWindow/Volume").value = 0.3f;
            // Focus loss sends the volume to 0, and focus return restores the slider's 0.3.
            GameObject.Find("Managers").SendMessage("OnApplicationFocus", false);
            Assert.Equal(0f, AudioListener.volume);
            GameObject.Find("Managers").SendMessage("OnApplicationFocus", true);
            Assert.Equal(0.3f, AudioListener.volume);

            // After Restart, both the audio manager and the listener start at the saved 0.3.
            Restart();
            Assert.Equal(0.3f, AudioManager.Instance.Volume);
            Assert.Equal(0.3f, AudioListener.volume);
        }

        [Fact]
        public void LanguageFollowsTheSystemFirstThenTheToggleAndIsKept()
        {
            // The variable is cleared in finally, so the system language applies only to this
            // start and reaches no later test.
            Environment.SetEnvironmentVariable("UNITY_SYSTEM_LANGUAGE", "Russian");
            try { StartGame(); }
            finally { Environment.SetEnvironmentVariable("UNITY_SYSTEM_LANGUAGE", null); }
            // Item 1 is named in Russian until the En toggle is clicked; that choice then outlasts
            // the restart.
            Assert.Equal("Доски", ItemInfo_Manager.Instance.GetItemNameById(1));

            Click("Canvas/SettingsWindow/Language/En");
            Assert.Equal("Planks", ItemInfo_Manager.Instance.GetItemNameById(1));
            Restart();
            Click("Canvas/MainMenuWindow/Settings");
            Assert.Equal("Jump", Get<Text>("Canvas/SettingsWindow/Keys/Jump/Title").text);
            Assert.True(LocalizationManager.Instance.langToggle.toggleRefs.toggleValue);
        }

        [Fact]
        public void SensitivityAndStickSizeAreKeptAndReachThePadAndTheStick()
        {
            StartGame();
            IOTouchPad pad = Get<IOTouchPad>("Canvas/InGameWindow/TouchPad");
            Assert.Equal(4f, Get<Slider>("Canvas/SettingsWindow/Sensitivity").value);
            Assert.Equal(4f, pad.sensitivityY);
            Get<Slider>("Canvas/SettingsWindow/Sensitivity").value = 7f;
            Get<Slider>("Canvas/SettingsWindow/StickSize").value = 12f;
            // One slider feeds both pad axes: the default 4 shows on Y and the new 7 on X.
            Assert.Equal(7f, pad.sensitivityX);
            // A stick size of 12 hides the base image, and after restart the knob too. Raising the
            // size to 30 shows the knob again and becomes stickBaseRealSize.
            Assert.False(Get<Image>("Canvas/InGameWindow/Stick/Base").enabled);

            Restart();
            Assert.Equal(7f, Get<Slider>("Canvas/SettingsWindow/Sensitivity").value);
            Assert.Equal(12f, Get<Slider>("Canvas/SettingsWindow/StickSize").value);
            Assert.Equal(7f, Get<IOTouchPad>("Canvas/InGameWindow/TouchPad").sensitivityY);
            Assert.False(Get<Image>("Canvas/InGameWindow/Stick/Knob").enabled);
            Get<Slider>("Canvas/SettingsWindow/StickSize").value = 30f;
            Assert.True(Get<Image>("Canvas/InGameWindow/Stick/Knob").enabled);
            Assert.Equal(30f, Get<IOStick>("Canvas/InGameWindow/Stick").stickBaseRealSize);
        }

        [Fact]
        public void ARowTakesThePressedKeyFromAnotherButtonAndKeepsIt()
        {
            StartGame();
            Click("Canvas/MainMenuWindow/Settings");
            Assert.Equal("Inventory", Get<Text>("Canvas/SettingsWindow/Keys/InventoryMenu/Title").text);
            Assert.Equal("I", KeyOf("InventoryMenu"));
            Click("Canvas/SettingsWindow/Keys/InventoryMenu");
            Press(KeyCode.K);
            // Taking K clears the craft menu's label, so the key moved from that row.
            Assert.Equal("K", KeyOf("InventoryMenu"));
            Assert.Equal("", KeyOf("CraftMenu"));

            Restart();
            Click("Canvas/MainMenuWindow/Play");
            Press(KeyCode.I);
            Assert.False(BaseUIManager.Instance.InventoryWindow.IsOpenWindow());
            Press(KeyCode.K);
            Assert.True(BaseUIManager.Instance.InventoryWindow.IsOpenWindow());
            Assert.False(BaseUIManager.Instance.CraftingWindow.IsOpenWindow());
        }

        [Fact]
        public void TheStickMovesAndThePadTurnsThePlayer()
        {
            StartGame();
            Click("Canvas/MainMenuWindow/Play");
            Transform player = Player.Instance.fpsController.transform;
            Vector3 start = player.position;
            // A half-second drag from the stick to the touch pad moves the player more than two
            // units on x and forward on z. The player stops when the drag ends.
            EventSystem.Drag(GameObject.Find("Canvas/InGameWindow/Stick"), GameObject.Find("Canvas/InGameWindow/TouchPad"), 0.5f);
            Vector3 moved = player.position;
            Engine.Run(0.1f);
            Assert.True(moved.x - start.x > 2f && moved.z > start.z);
            Assert.Equal(moved, player.position);

            EventSystem.Drag(GameObject.Find("Canvas/InGameWindow/TouchPad"), GameObject.Find("Canvas/InGameWindow/Stick"));
            Engine.Run(0.1f);
            // Dragging the pad turns the yaw past 0, wrapping it to between 350 and 359.9.
            Assert.InRange(player.eulerAngles.y, 350f, 359.9f);
        }

        [Fact]
        public void UnpaidShopGoesBackToTheFirstTab()
        {
            StartGame();
            Click("Canvas/Shop/Tabs/Tab1/Toggle");
            Assert.False(Get<Toggle>("Canvas/Shop/Tabs/Tab0/Toggle").isOn);
            // Buying on the second tab switches the toggles back to the first.
            Click("Canvas/Shop/Tabs/Tab1/Page/Buy");
            Assert.True(Get<Toggle>("Canvas/Shop/Tabs/Tab0/Toggle").isOn);
            Assert.False(Get<Toggle>("Canvas/Shop/Tabs/Tab1/Toggle").isOn);
        }
    }
}
