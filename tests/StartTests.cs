/*
 * Drives the game's start and main menu through its real scene by pressing keys and clicking
 * canvas paths, then reads the results back from the game's singletons. Each test begins with
 * StartGame. Restart stands for quitting and starting again, so saving and loading are checked
 * across two runs. The three static properties read live state on every call: the game state, how
 * many raft objects carry a Floor, and the first item id in every player slot.
 */
using System.Linq;
using PROJECT.Scripts;
using UnityEngine;
using Xunit;
using static GameManager;

namespace Tests
{
    /// <summary>The start, the main menu and its flows, through the game's own scene.</summary>
    public class StartTests : EngineTest
    {
        static GameState State => GameManager.Instance.gameState;
        /// <summary>
        /// Counts only objects tagged Raft that also have a Floor component, so a fresh world must
        /// give exactly 1.
        /// </summary>
        static int Floors => GameObject.FindGameObjectsWithTag("Raft").Count(g => g.GetComponent<Floor>() != null);
        /// <summary>
        /// Takes propID[0] of each slot in playerSlots order, so SlotIds[15] is the sixteenth
        /// slot's first item id.
        /// </summary>
        static int[] SlotIds => SaveLoadManager.Instance.playerSlots.Select(s => s.propID[0]).ToArray();

        [Fact]
        public void FirstStartOpensTheMenuOnANewWorld()
        {
            StartGame();

            Assert.Equal(GameState.MainMenu, State);
            Assert.True(BaseUIManager.Instance.MainMenuWindow.IsOpenWindow());
            Assert.Equal(1, Floors);
            // Slots 15, 18 and 19 are pinned to the ids a new world puts there; the new-game test
            // checks slot 15 again after a reset.
            Assert.Equal(11, SlotIds[15]);
            Assert.Equal(16, SlotIds[18]);
            Assert.Equal(35, SlotIds[19]);
        }

        [Fact]
        public void PlayThenEscapeSavesAndComesBackWhereThePlayerWas()
        {
            StartGame();
            Click("Canvas/MainMenuWindow/Play");
            Assert.Equal(GameState.InGame, State);
            Assert.True(Player.Instance.fpsController.gameObject.activeSelf);
            // Holding W for half a second moves the body, so the exact match after returning
            // checks a saved position, not only a spawn point.
            Input.SetKey(KeyCode.W, true);
            Engine.Run(0.5f);
            Input.SetKey(KeyCode.W, false);
            var position = Player.Instance.fpsController.transform.position;

            Press(KeyCode.Escape);
            Assert.Equal(GameState.MainMenu, State);
            Assert.False(Player.Instance.fpsController.gameObject.activeSelf);
            // Escape alone must leave a save behind, and the second Play resumes from it.
            Assert.True(SaveLoadManager.Instance.HasSaves);

            Click("Canvas/MainMenuWindow/Play");
            Assert.Equal(GameState.InGame, State);
            Assert.Equal(position, Player.Instance.fpsController.transform.position);
        }

        [Fact]
        public void TheMenuClearsTheToasts()
        {
            StartGame();
            Click("Canvas/MainMenuWindow/Play");
            TopMessagingInfoController.Instance.ShowMessage("+1 Planks");
            // Single fails on no toast or on several, so the toast checked after Escape is the one
            // just shown.
            var toast = All<BaseMessageInfoUI>().Single();
            Assert.True(toast.IsOpenWindow());

            Press(KeyCode.Escape);
            Assert.False(toast.IsOpenWindow());
        }

        [Fact]
        public void NewGameAsksThenStartsOverOrGoesBack()
        {
            StartGame();
            // The run is changed before asking: slot 0 gets item 1, and five AddExp(4) calls add
            // 20 experience. No must keep slot 0 at 1, while Yes must bring it to 0 and expToLvl
            // back to 500.
            Player.Instance.inventory.inventory[0].propID[0] = 1;
            for (int i = 0; i < 5; i++) Player.Instance.Stats.AddExp(4);
            Click("Canvas/MainMenuWindow/NewGame");
            Assert.Equal(GameState.AcceptNewGame, State);
            Click("Canvas/NewGameAcceptWindow/No");
            Assert.Equal(GameState.MainMenu, State);
            Assert.Equal(1, SlotIds[0]);

            Click("Canvas/MainMenuWindow/NewGame");
            Click("Canvas/NewGameAcceptWindow/Yes");
            Engine.Frame();
            Assert.Equal(GameState.InGame, State);
            Assert.Equal(0, SlotIds[0]);
            Assert.Equal(11, SlotIds[15]);
            Assert.Equal(1, Floors);
            Assert.Equal(500, Player.Instance.Stats.expToLvl);
            // Reads the save straight from disk with ES2, showing that the new game wrote its
            // reset state at once: slot 0 empty and level 1.
            SavingData saved = ES2.Load<SavingData>(SaveLoadManager.Instance.SaveFileName);
            Assert.Equal(0, saved.savingPlayerSlots[0].propId);
            Assert.Equal(1, saved.playerStats.lvl);
        }

        [Fact]
        public void SettingsOpenFromTheMenuAndEscapeClosesThem()
        {
            StartGame();
            Click("Canvas/MainMenuWindow/Settings");
            Assert.True(BaseUIManager.Instance.SettingsWindow.IsOpenWindow());
            Press(KeyCode.Escape);
            Assert.False(BaseUIManager.Instance.SettingsWindow.IsOpenWindow());
            Assert.Equal(GameState.MainMenu, State);
        }

        [Fact]
        public void CreativeIsRefusedUntilUnlockedThenKeepsItsOwnSave()
        {
            StartGame();
            Click("Canvas/MainMenuWindow/Creative");
            Assert.True(BaseUIManager.Instance.CreativeModeLockWindow.IsOpenWindow());
            Assert.False(GameManager.Instance.IsCreativeMode);

            GameManager.Instance.UnlockCreativeMode();
            Click("Canvas/MainMenuWindow/Creative");
            Engine.Frame();
            Assert.True(GameManager.Instance.IsCreativeMode);
            // Switching to creative stays in the main menu, moves to its own save path and shows a
            // world with a single floor.
            Assert.Equal(GameState.MainMenu, State);
            Assert.Equal("Saves/Creative/Saves41815162342.json", SaveLoadManager.Instance.SaveFileName);
            Assert.Equal(1, Floors);

            Click("Canvas/MainMenuWindow/Survival");
            Engine.Frame();
            Assert.False(GameManager.Instance.IsCreativeMode);
        }

        [Fact]
        public void QuitSavesAndTheNextStartLoadsIt()
        {
            StartGame();
            Click("Canvas/MainMenuWindow/Play");
            Player.Instance.inventory.inventory[3].propID[0] = 4;
            Player.Instance.inventory.inventory[3].quantity[0] = 7;
            Player.Instance.fpsController.transform.position = new Vector3(0.5f, 2, 0.5f);

            // Everything below is read back after the save and reload. The position was set
            // directly on the controller's transform, so an exact match shows it is stored as is.
            Restart();

            Assert.Equal(GameState.MainMenu, State);
            Assert.Equal(4, SlotIds[3]);
            Assert.Equal(7, Player.Instance.inventory.inventory[3].quantity[0]);
            Assert.Equal(new Vector3(0.5f, 2, 0.5f), Player.Instance.fpsController.transform.position);
            Assert.Equal(1, Floors);
        }
    }
}
