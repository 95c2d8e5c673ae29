using System.Linq;
using PROJECT.Scripts;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static GameManager;

namespace Tests
{
    /// <summary>The project's own classes as the first commit's code calls them.</summary>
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
        public void ASingletonIsNullWithoutOneAndFindsTheNextAfterADestroy()
        {
            Assert.Null(AudioManager.Instance);
            var first = Add<AudioManager>();
            Assert.Same(first, AudioManager.Instance);

            Object.DestroyImmediate(first.gameObject);
            var second = Add<AudioManager>();
            Assert.Same(second, AudioManager.Instance);
        }

        [Fact]
        public void ACraftedItemReachesTheCellsAndTheSavedSlots()
        {
            StartGame();
            Play();
            var slots = SaveLoadManager.Instance.playerSlots;
            slots[0].propID[0] = 1;
            slots[0].quantity[0] = 5;
            var spear = Add<Crafting>("Spear");
            spear.neededIds = new[] { 1 };
            spear.neededQs = new[] { 3 };
            spear.resultId = 19;
            spear.resultQ = 1;
            spear.resultMS = 1;
            spear.resultC = 100;
            Engine.Frame();

            spear.Craft();

            var cell = Player.Instance.inventoryCells.Single(c => c.slot == slots[1]);
            Assert.Equal(19, cell.id);
            Assert.True(cell.my_item.activeSelf);
            var saved = SaveLoadManager.Instance.SavingData.savingPlayerSlots;
            Assert.Equal((19, 1), (saved[1].propId, saved[1].propQuant));
            Assert.Equal((1, 2), (saved[0].propId, saved[0].propQuant));
        }

        [Fact]
        public void StarvingAndThirstEndInDeath()
        {
            StartGame();
            Play();
            var stats = Player.Instance.Stats;
            stats.currentFood = 0;
            stats.currentWater = 0;

            for (int i = 0; i < 60 && !Player.Instance.IsDead(); i++) Engine.Run(10);

            Assert.True(stats.currentHealth <= 0);
            Assert.True(Player.Instance.IsDead());
        }

        [Fact]
        public void IOpensTheInventoryAndClosesItBackToTheGame()
        {
            StartGame();
            Play();
            var window = BaseUIManager.Instance.InventoryWindow;

            Press(KeyCode.I);
            Assert.Equal(GameState.InventoryMenu, GameManager.Instance.gameState);
            Assert.True(window.IsOpenWindow());

            Press(KeyCode.I);
            Assert.False(window.IsOpenWindow());
            Assert.Equal(GameState.InGame, GameManager.Instance.gameState);
        }
    }
}
