/*
 * Checks two things: the GameManager singleton as seen from another component's start-up when both
 * wake on one object, and hunger and thirst at zero draining health until the player dies.
 */
using System.Linq;
using PROJECT.Scripts;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static GameManager;

namespace Tests
{
    /// <summary>The project's own classes as the game's code calls them.</summary>
    public class GameClassTests : EngineTest
    {
        static void Play()
        {
            EventSystem.Click(GameObject.Find("Canvas/MainMenuWindow/Play"));
            Engine.Frame();
        }

        [Fact]
        public void ASingletonIsFoundFromAnotherObjectsAwakeBeforeItsOwn()
        {
            // PalmBox and GameManager share one inactive object and wake together on activation.
            // Creative mode is set beforehand, so PalmBox must reach that manager from its own
            // start-up: the dirt shows and the palm animator stops.
            var go = new GameObject("Palm");
            go.SetActive(false);
            var palmBox = go.AddComponent<PalmBox>();
            palmBox.dirt = new GameObject("Dirt");
            palmBox.dirt.SetActive(false);
            palmBox.palm = new GameObject("Tree");
            palmBox.palmAnim = go.AddComponent<Animator>();
            go.AddComponent<GameManager>().IsCreativeMode = true;

            go.SetActive(true);

            Assert.True(palmBox.dirt.activeSelf);
            Assert.Equal(0f, palmBox.palmAnim.speed);
        }

        [Fact]
        public void StarvingAndThirstEndInDeath()
        {
            StartGame();
            Play();
            var stats = Player.Instance.Stats;
            stats.currentFood = 0;
            stats.currentWater = 0;

            // Up to 60 runs of 10, stopping as soon as the player is dead.
            for (int i = 0; i < 60 && !Player.Instance.IsDead(); i++) Engine.Run(10);

            Assert.True(stats.currentHealth <= 0);
            Assert.True(Player.Instance.IsDead());
        }
    }
}
