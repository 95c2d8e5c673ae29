/*
 * Plays the tutorial through the real scene. After each step it checks the stage number, the open
 * tutorial window, which craft and build cells are interactable, and the quest text. The static
 * helpers wrap recurring inputs: turning pages, granting a stage's items, crafting, dragging to
 * the hotbar, building on the start floor, looking and using an item. Most helpers end with
 * Engine.Run(1.1f), as Next does, so the tutorial has polled the new state before the next
 * assertion. StartTutorial starts a game, presses Play and accepts the offer in window 0.
 */
using PROJECT.Scripts;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static GameManager;

namespace Tests
{
    /// <summary>The tutorial through the game's own scene: the offer, every stage, the limits and the shark, resuming, the cheats.</summary>
    public class TutorialTests : EngineTest
    {
        static TutorialManager TM => TutorialManager.Instance;
        static string Quest => BaseUIManager.Instance.InGameWindow.questInfoWindow.questText.text;
        /// <summary>
        /// Window indexes follow the canvas names TutorialWindow0, TutorialWindow1 and so on, which
        /// Next clicks by the same number.
        /// </summary>
        static bool Open(int window) => TM.tutorialWindows[window].IsOpenWindow();
        static bool CraftCell(int i) => GameObject.Find("Canvas/CraftingWindow/Cell" + i).GetComponent<Toggle>().interactable;
        static bool BuildCell(int i) => GameObject.Find("Canvas/BuildingWindow/Cell" + i).GetComponent<Toggle>().interactable;
        static Vector3 Body => Player.Instance.fpsController.transform.position;
        /// <summary>
        /// Build and Use aim at points given in this first saved floor's local space.
        /// </summary>
        static Transform StartFloor => SaveLoadManager.Instance.SavingData.floors[0].Transform;

        /// <summary>Each window's button in turn, then the stage's first poll.</summary>
        static void Next(params int[] windows)
        {
            foreach (int window in windows)
            {
                // The message makes a failing run name the window that was not open.
                Assert.True(Open(window), "window " + window);
                Click($"Canvas/TutorialWindow{window}/Next");
            }
            Engine.Run(1.1f);
        }

        static void Cheat()
        {
            // SendMessage calls AddItemForTutorial by name on every component of the manager's
            // object, so that method need not be public.
            TM.gameObject.SendMessage("AddItemForTutorial");
            Engine.Run(1.1f);
        }

        static void Craft(int cell, int times = 1)
        {
            Click("Canvas/CraftingWindow/Cell" + cell);
            // Selects the cell once, then presses Craft the given number of times; Craft(5, 2)
            // makes two of cell 5's item.
            for (int i = 0; i < times; i++) Click("Canvas/CraftingWindow/Craft");
            Engine.Run(1.1f);
        }

        static void ToHotbar(int inventoryCell, int hotbarCell)
        {
            EventSystem.Drag(GameObject.Find("Canvas/InventoryWindow/Cell" + inventoryCell),
                GameObject.Find("Canvas/InGameWindow/BottomPanelWindow/InventoryRow/Cell" + hotbarCell));
            Engine.Run(1.1f);
        }

        /// <summary>With the hammer in hand: the building menu, the cell, a look at a point on the start floor, the click.</summary>
        static void Build(string cell, Vector3 onFloor)
        {
            Press(KeyCode.Mouse0);
            Click("Canvas/BuildingWindow/" + cell);
            Look(StartFloor.TransformPoint(onFloor));
            // One frame between aiming and clicking lets the scene process the new aim before
            // Mouse0.
            Engine.Frame();
            Press(KeyCode.Mouse0);
            Press(KeyCode.Mouse1);
            Engine.Run(1.1f);
        }

        static void Look(Vector3 at)
        {
            Transform camera = Player.Instance.fpsCamera.transform;
            // Only the camera's rotation changes; the body stays where it is.
            camera.rotation = Quaternion.LookRotation(at - camera.position);
            Engine.Frame();
        }

        /// <summary>Action on what is looked at with the hotbar cell's item, and the place or take animation's events.</summary>
        static void Use(KeyCode cell, Vector3 at)
        {
            Press(cell);
            Look(at);
            Press(KeyCode.Mouse0);
            GameObject arms = Player.Instance.armsAnimator.gameObject;
            // CanTake and TakeEnd are sent by hand, each followed by a frame, in place of the arms
            // animation's events, so the use completes without playing it.
            arms.SendMessage("CanTake");
            Engine.Frame();
            arms.SendMessage("TakeEnd");
            Engine.Frame();
        }

        static void Walk(KeyCode key)
        {
            Input.SetKey(key, true);
            // Holds the key for one second of engine time.
            Engine.Run(1);
            Input.SetKey(key, false);
        }

        void StartTutorial()
        {
            StartGame();
            Click("Canvas/MainMenuWindow/Play");
            Click("Canvas/TutorialWindow0/Start");
        }

        [Fact]
        public void ANewSurvivalGameOffersTheTutorialToSkipOrStart()
        {
            StartGame();
            Click("Canvas/MainMenuWindow/Play");
            Assert.True(Open(0));
            Click("Canvas/TutorialWindow0/Skip");
            // Skipping gives stage -1 with isTutor false, the shark present and cell 0 of both
            // menus open. The second half starts a new game to get the offer again.
            Assert.False(TM.isTutor);
            Assert.Equal(-1, TM.TutorialStage);
            Assert.True(GameManager.Instance.shark.gameObject.activeSelf);
            Assert.True(CraftCell(0) && BuildCell(0));

            Press(KeyCode.Escape);
            Click("Canvas/MainMenuWindow/NewGame");
            Click("Canvas/NewGameAcceptWindow/Yes");
            Click("Canvas/TutorialWindow0/Start");
            Assert.Equal(1, TM.TutorialStage);
            Assert.False(GameManager.Instance.shark.gameObject.activeSelf);
            // Starting hides the shark and locks every checked cell except craft cell 5.
            Assert.False(CraftCell(0) || CraftCell(6) || BuildCell(0));
            Assert.True(CraftCell(5));
            Press(KeyCode.Space);
            // Space and Return each turn one page, and together they take the tutorial from stage
            // 1 to 2.
            Press(KeyCode.Return);
            Assert.Equal(2, TM.TutorialStage);
            Assert.Equal("Hold the hook and catch 2 planks and 4 seaweed.", Quest);
        }

        [Fact]
        public void TheTutorialRunsFromItsStartToItsEnd()
        {
            StartTutorial();
            Next(1, 2);
            Walk(KeyCode.W);
            Walk(KeyCode.D);
            Assert.True(Body.z < 0.5f && Body.x < 0.5f, Body.ToString());

            Cheat();
            Next(3);
            Assert.Equal(GameState.CraftMenu, GameManager.Instance.gameState);
            Craft(5, 2);
            // Stages and unlocked cells are checked along the way. Window numbers run ahead of
            // stage numbers, and each Next passes its windows in order.
            Assert.True(CraftCell(0));
            Next(4, 5);
            Craft(0);
            Next(6);
            Cheat();
            Next(7);
            Craft(5, 5);
            Assert.Equal(7, TM.TutorialStage);
            Next(8, 9);
            ToHotbar(0, 1);
            Press(KeyCode.I);
            Press(KeyCode.Alpha2);
            Engine.Run(1.1f);
            Next(11, 12);
            Assert.Equal(GameState.BuildingMenu, GameManager.Instance.gameState);
            Press(KeyCode.Escape);
            Build("FloorCell", new Vector3(0, 0.1f, 2));
            Assert.Equal(10, TM.TutorialStage);
            Assert.True(BuildCell(0));
            Next(13, 14);
            Cheat();
            Next(15, 16);
            Build("Cell0", new Vector3(0, 0.2f, 2));
            Assert.Equal(12, TM.TutorialStage);
            Assert.True(CraftCell(1) && CraftCell(2));
            Next(17, 18, 19, 20, 21);
            Craft(1);
            Craft(2);
            Next(22, 23, 24);
            Assert.Equal(GameState.InventoryMenu, GameManager.Instance.gameState);
            ToHotbar(1, 2);
            ToHotbar(2, 3);
            ToHotbar(4, 4);
            Assert.Equal(14, TM.TutorialStage);
            Next(25);
            Vector3 maker = SaveLoadManager.Instance.SavingData.waterMakers[0].Transform.position + Vector3.up * 0.5f;
            Use(KeyCode.Alpha3, maker);
            Engine.Run(1.1f);
            // The first item alone leaves the stage at 14; only the second one moves it on.
            Assert.Equal(14, TM.TutorialStage);
            Use(KeyCode.Alpha5, maker);
            Engine.Run(1.1f);
            Next(26);
            Use(KeyCode.Alpha4, StartFloor.TransformPoint(new Vector3(-1.2f, 0, 0)));
            Use(KeyCode.Alpha4, maker);
            Engine.Run(1.1f);
            Assert.Equal(16, TM.TutorialStage);
            Press(KeyCode.Alpha1);
            Engine.Run(21);
            Next(27);
            Use(KeyCode.Alpha5, maker);
            Press(KeyCode.Mouse0);
            Engine.Run(1.1f);
            Assert.True(BuildCell(1));
            Next(28);
            Cheat();
            Press(KeyCode.Alpha2);
            Build("FloorCell", new Vector3(-2, 0.1f, 0));
            Build("Cell1", new Vector3(-2, 0.2f, 0));
            Assert.Equal(18, TM.TutorialStage);
            Next(29, 30, 31, 32, 33);
            Press(KeyCode.K);
            Craft(3);
            Next(34, 35);
            ToHotbar(1, 0);
            Next(36);
            Cheat();
            Next(37, 38, 39);
            Vector3 fire = SaveLoadManager.Instance.SavingData.furnaces[0].Transform.position + Vector3.up * 0.5f;
            Press(KeyCode.I);
            ToHotbar(5, 4);
            Press(KeyCode.I);
            Use(KeyCode.Alpha3, fire);
            Use(KeyCode.Alpha5, fire);
            Engine.Run(1.1f);
            // The shark is still hidden after the furnace is fed. Only after page 40 may the body
            // leave the raft, and the next 25 seconds must bring the shark within 25 units of it.
            Assert.False(GameManager.Instance.shark.gameObject.activeSelf);
            Next(40);
            Walk(KeyCode.S);
            Assert.True(Body.z < -1);
            Engine.Run(25);
            Assert.True(Vector3.Distance(GameManager.Instance.shark.transform.position, Body) < 25);
            Next(41, 42, 43);
            Assert.Equal(23, TM.TutorialStage);
            Assert.True(CraftCell(4));
            Cheat();
            Next(44);
            // Page 44 ends with the same state a skip gives: isTutor false and stage -1.
            Assert.False(TM.isTutor);
            Assert.Equal(-1, TM.TutorialStage);
        }

        [Fact]
        public void OneKeyPressTurnsOnePage()
        {
            StartTutorial();
            Press(KeyCode.Space);
            // One Space press opens window 2 and stays at stage 1, so one key event turns one
            // page, not two.
            Assert.True(Open(2));
            Assert.Equal(1, TM.TutorialStage);
        }

        [Fact]
        public void TheLastPageHandsTheGameBackAsSkipDoes()
        {
            StartTutorial();
            // Restart saves the stage set here, so Play resumes on the last stage, where Cheat and
            // page 44 finish the tutorial.
            TM.TutorialStage = 23;
            Restart();
            Click("Canvas/MainMenuWindow/Play");
            Cheat();
            Next(44);
            Assert.True(GameManager.Instance.shark.gameObject.activeSelf);
            // Finishing must lift every tutorial limit, as skipping does: the shark, all these
            // cells, and walking off the raft past z -1.
            Assert.True(CraftCell(0) && CraftCell(5) && BuildCell(0) && BuildCell(2));
            Walk(KeyCode.S);
            Assert.True(Body.z < -1);
        }

        [Fact]
        public void ARestartResumesTheTutorialAtItsStage()
        {
            StartTutorial();
            Next(1, 2);
            // After reload the stage set by hand is restored, isTutor is still true and the offer
            // in window 0 is not shown again.
            TM.TutorialStage = 14;
            Restart();
            Assert.True(TM.isTutor);
            Click("Canvas/MainMenuWindow/Play");
            Engine.Frame();
            Assert.False(Open(0));
            Assert.Equal("Put planks and the cup into the water purifier.", Quest);
            // Unlocks follow the resumed stage alone: cells opened by stage 14 are open and later
            // ones stay locked.
            Assert.True(CraftCell(2) && BuildCell(0));
            Assert.False(CraftCell(3) || BuildCell(1));
            Assert.False(GameManager.Instance.shark.gameObject.activeSelf);
            // Any logged exception fails the test even when every state check passes.
            Assert.DoesNotContain(log, line => line.StartsWith("Exception"));
        }

        [Fact]
        public void TheCheatsGiveEachStagesItems()
        {
            StartTutorial();
            Next(1, 2);
            // Sending StartTutorial again jumps straight to stage 5 with window 8 open.
            TM.gameObject.SendMessage("StartTutorial");
            Engine.Run(1.1f);
            Assert.Equal(5, TM.TutorialStage);
            Assert.True(Open(8));
            TM.TutorialStage = 18;
            Cheat();
            // At stage 18 the cheat must put an item with id 34 into some player slot.
            Assert.Contains(SaveLoadManager.Instance.playerSlots, slot => slot.propID[0] == 34);
        }
    }
}
