using System;
using SmartLocalization;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static GameManager;

namespace Tests
{
    /// <summary>The game's own users of the plug-in stand-ins: key rebinding, language choice.</summary>
    public class PluginTests : EngineTest
    {
        static string KeyName(string button) => InputConfigure.Instance.GetHumanNameFormButton(button);

        [Fact]
        public void ARebindTakesTheKeyFromTheOtherButtonAndIsKeptForTheNextStart()
        {
            StartGame();
            EventSystem.Click(GameObject.Find("Canvas/MainMenuWindow/Play"));
            Engine.Frame();

            Assert.Equal(new[] { "InventoryMenu" }, InputConfigure.Instance.SetButtonForKey("Jump", KeyCode.I));
            Press(KeyCode.I);
            Assert.Equal(GameState.InGame, GameManager.Instance.gameState);

            Restart();
            Assert.Equal("I", KeyName("Jump"));
            Assert.Equal("", KeyName("InventoryMenu"));
            Assert.Equal("LMB", KeyName("Action"));
        }

        [Fact]
        public void AnAxisKeyMovedOntoItsPartnerLeavesThatHalfEmptyAfterTheNextStart()
        {
            StartGame();
            Assert.Equal(new[] { "Right" }, InputConfigure.Instance.SetButtonForKey("Left", KeyCode.D));
            InputManager.ChangeAxis("Horizontal", KeyCode.D, KeyCode.A, true); // a new process starts from the defaults

            Restart();
            Input.SetKey(KeyCode.D, true);
            Engine.Frame();
            Assert.Equal(-1f, InputManager.GetAxis("Horizontal"));
        }

        [Fact]
        public void TheLanguageFollowsTheSystemUntilAChoiceIsSaved()
        {
            var system = Environment.GetEnvironmentVariable("UNITY_SYSTEM_LANGUAGE");
            try
            {
                Environment.SetEnvironmentVariable("UNITY_SYSTEM_LANGUAGE", "Russian");
                StartGame();
                Assert.Equal("ru", LanguageManager.Instance.CurrentLanguage);
                Assert.False(LocalizationManager.Instance.langToggle.toggleRefs.toggleValue);
                Assert.Equal("ЛКМ", KeyName("Action"));

                Environment.SetEnvironmentVariable("UNITY_SYSTEM_LANGUAGE", "English");
                Restart();
                Assert.Equal("ru", LanguageManager.Instance.CurrentLanguage);

                LocalizationManager.Instance.LangEn();
                Environment.SetEnvironmentVariable("UNITY_SYSTEM_LANGUAGE", "Russian");
                Restart();
                Assert.Equal("en", LanguageManager.Instance.CurrentLanguage);
                Assert.True(LocalizationManager.Instance.langToggle.toggleRefs.toggleValue);
            }
            finally
            {
                Environment.SetEnvironmentVariable("UNITY_SYSTEM_LANGUAGE", system);
            }
        }
    }
}
