/*
 * Drives the crafting window through the running scene. Each test starts a game, writes items
 * straight into the player's live inventory slots, then presses keys and clicks UI objects found
 * by their hierarchy paths. It reads the results back from those slots, from the player's
 * experience and level, from the saved slot data and from the building window's cells. One test
 * therefore covers input, recipe checks, crafting, saving and level locks together.
 */
using PROJECT.Scripts;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameManager;

namespace Tests
{
    /// <summary>The crafting menu, the recipes, experience and level locks, through the game's own scene.</summary>
    public class CraftingTests : EngineTest
    {
        static Pickable Slot(int i) => Player.Instance.inventory.inventory[i];
        static CharacterStats Stats => Player.Instance.Stats;
        /// <summary>
        /// Looks the cell up by its path on every call rather than keeping a reference, so the
        /// checks after Restart read whatever object holds that path then.
        /// </summary>
        static Toggle BuildingCell(int i) => GameObject.Find("Canvas/BuildingWindow/Cell" + i).GetComponent<Toggle>();

        /// <summary>
        /// Only element 0 of each slot array is written, and the slot's condition is left as it
        /// was; a stack limit of 50 is above every count these tests use.
        /// </summary>
        static void Put(int slot, int id, int quantity)
        {
            Slot(slot).propID[0] = id;
            Slot(slot).quantity[0] = quantity;
            Slot(slot).maxStack[0] = 50;
        }

        void Play()
        {
            StartGame();
            Click("Canvas/MainMenuWindow/Play");
        }

        [Fact]
        public void KOpensTheCraftMenuAndKOrEscapeClosesIt()
        {
            Play();
            Press(KeyCode.K);
            Assert.Equal(GameState.CraftMenu, GameManager.Instance.gameState);
            Assert.True(BaseUIManager.Instance.CraftingWindow.IsOpenWindow());
            Press(KeyCode.K);
            Assert.Equal(GameState.InGame, GameManager.Instance.gameState);

            Press(KeyCode.K);
            Press(KeyCode.Escape);
            Assert.Equal(GameState.InGame, GameManager.Instance.gameState);
            Assert.False(BaseUIManager.Instance.CraftingWindow.IsOpenWindow());
        }

        [Fact]
        public void CraftingTakesTheSmallestStacksFirstAndGivesTheResultAndExperience()
        {
            Play();
            // Cell0's recipe takes two of item 1 and two of item 10. The stack of 1 in slot 1 is
            // used up first and one more comes from slot 0 (5 to 4). The emptied slot 1 then takes
            // the result, item 12, and item 10 drops from 3 to 1.
            Put(0, 1, 5);
            Put(1, 1, 1);
            Put(2, 10, 3);
            Press(KeyCode.K);
            Click("Canvas/CraftingWindow/Cell0");
            Click("Canvas/CraftingWindow/Craft");

            Assert.Equal(4, Slot(0).quantity[0]);
            Assert.Equal(12, Slot(1).propID[0]);
            Assert.Equal(1, Slot(2).quantity[0]);
            Assert.Equal(50, Stats.currentExp);
            // The saved slot already holds the result, so crafting writes to the save data
            // straight away.
            Assert.Equal(12, SaveLoadManager.Instance.SavingData.savingPlayerSlots[1].propId);

            // Only one of item 10 is left where two were taken, so a second Craft changes neither
            // the materials nor the experience.
            Click("Canvas/CraftingWindow/Craft");
            Assert.Equal(4, Slot(0).quantity[0]);
            Assert.Equal(1, Slot(2).quantity[0]);
            Assert.Equal(50, Stats.currentExp);
        }

        [Fact]
        public void ACraftIntoAFullInventoryTakesNothing()
        {
            Play();
            Put(0, 2, 5);
            Press(KeyCode.K);
            // Cell1 is clicked twice here and once more after the slots are filled, so the last
            // click checks the recipe against a full inventory.
            Click("Canvas/CraftingWindow/Cell1");
            Click("Canvas/CraftingWindow/Cell1");
            // Every still-empty slot from 1 to 19 gets a full stack of 50, leaving nowhere for the
            // result to go.
            for (int i = 1; i < 20; i++) if (Slot(i).propID[0] == 0) Put(i, 1, 50);
            Click("Canvas/CraftingWindow/Cell1");
            Click("Canvas/CraftingWindow/Craft");

            Assert.Equal(5, Slot(0).quantity[0]);
            Assert.Equal(0, Stats.currentExp);
        }

        [Fact]
        public void ACheckAfterTheMaterialsRunShortClearsTheCraft()
        {
            Play();
            Put(0, 2, 5);
            Press(KeyCode.K);
            Click("Canvas/CraftingWindow/Cell1");
            Crafting bucket = GameObject.Find("Canvas/CraftingWindow/Cell1").GetComponent<Crafting>();
            Assert.True(bucket.bttnAct);
            Put(0, 2, 1);
            // Check is called directly with the cell's own Toggle after the stack drops to one;
            // the re-check alone clears bttnAct, with no further click.
            bucket.Check(bucket.GetComponent<Toggle>());
            Assert.False(bucket.bttnAct);
        }

        [Fact]
        public void LevelsOpenTheirCellsAndPastTheLastCreativeIsUnlocked()
        {
            Play();
            Assert.False(BuildingCell(3).interactable);
            Assert.Equal("Lvl. 6", BuildingCell(3).transform.Find("TitleText").GetComponent<Text>().text);

            Stats.lvl = 5;
            // Fifty short of the next level, so this craft's experience lifts the level from 5 to
            // 6. That opens building cell 3 but not cell 4.
            Stats.currentExp = Stats.expToLvl - 50;
            Put(0, 4, 4);
            Press(KeyCode.K);
            Click("Canvas/CraftingWindow/Cell5");
            Click("Canvas/CraftingWindow/Craft");
            Assert.Equal(6, Stats.lvl);
            Assert.True(BuildingCell(3).interactable);
            Assert.False(BuildingCell(4).interactable);

            // At level 25 the same top-up leaves the level where it is and unlocks creative mode
            // instead.
            Stats.lvl = 25;
            Stats.currentExp = Stats.expToLvl - 50;
            Click("Canvas/CraftingWindow/Craft");
            Assert.Equal(25, Stats.lvl);
            Assert.True(GameManager.Instance.IsCreativeModeUnlocked());

            Stats.lvl = 6;
            Restart();
            Assert.True(BuildingCell(3).interactable);
            Assert.False(BuildingCell(4).interactable);
        }

        [Fact]
        public void PickingUpLootGivesExperience()
        {
            Play();
            Transform camera = Player.Instance.fpsCamera.transform;
            var go = new GameObject("Loot", typeof(BoxCollider));
            // The object stays inactive until its fields are filled, so Pickable's start-up code,
            // which runs on activation, already sees them.
            go.SetActive(false);
            var loot = go.AddComponent<Pickable>();
            loot.isItem = true;
            loot.tag = "Pickable";
            // Placed one unit in front of the camera, where the Mouse0 press reaches its box
            // collider. The frame below lets it enter the scene before the press.
            loot.transform.position = camera.position + camera.forward;
            loot.propID = new[] { 1 };
            loot.quantity = new[] { 3 };
            loot.maxStack = new[] { 50 };
            loot.propCond = new[] { 0 };
            go.SetActive(true);
            Engine.Frame();
            Press(KeyCode.Mouse0);

            Assert.Equal(1, Slot(0).propID[0]);
            Assert.Equal(10, Stats.currentExp);
        }
    }
}
