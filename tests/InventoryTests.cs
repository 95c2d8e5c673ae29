/*
 * Checks the hotbar, the inventory window and pickups in the running scene. Items are written
 * straight into the live slots, then keys, the mouse wheel, clicks and drags on UI paths are sent.
 * Results are read from the slots, the held item, open message and info windows and the saved
 * slots. Message windows are compared as sorted texts, so checks don't depend on the order they
 * opened in.
 */
using System.Linq;
using PROJECT.Scripts;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static GameManager;

namespace Tests
{
    /// <summary>The hotbar and held item, the inventory window, drags, item info, pickups, eating and wear.</summary>
    public class InventoryTests : EngineTest
    {
        static void Drag(string from, string to)
        {
            EventSystem.Drag(GameObject.Find(from), GameObject.Find(to));
            Engine.Frame();
        }

        static Pickable Slot(int i) => Player.Instance.inventory.inventory[i];
        static ActiveItem Held => Player.Instance.Interactions.activeSlot;
        /// <summary>
        /// Texts of every open message window, sorted so two toasts compare the same in either
        /// order.
        /// </summary>
        static string[] Toasts() => All<BaseMessageInfoUI>().Where(m => m.IsOpenWindow()).Select(m => m.messageText.text).OrderBy(t => t).ToArray();
        static bool Open(string path) => GameObject.Find(path).GetComponent<WindowPopup>().IsOpenWindow();

        static void Put(int slot, int id, int quantity, int stack, int cond = 0)
        {
            Slot(slot).propID[0] = id;
            Slot(slot).quantity[0] = quantity;
            Slot(slot).maxStack[0] = stack;
            Slot(slot).propCond[0] = cond;
        }

        void Play()
        {
            StartGame();
            Click("Canvas/MainMenuWindow/Play");
        }

        [Fact]
        public void HotbarKeysAndWheelChooseTheHeldItem()
        {
            Play();
            // At the start slot 15 is held, showing the hook and its button.
            Assert.True(Held.hook.activeSelf);
            Assert.True(BaseUIManager.Instance.buttonHook.activeSelf);

            Press(KeyCode.Alpha2);
            Assert.Same(Slot(16), Held.theirSlot);
            Assert.False(Held.hook.activeSelf);
            Assert.False(BaseUIManager.Instance.buttonHook.activeSelf);

            // Scrolling up from slot 16 goes back to slot 15.
            Input.SetAxis("Mouse ScrollWheel", 1);
            Engine.Frame();
            Engine.Frame();
            Assert.Same(Slot(15), Held.theirSlot);
            Assert.True(Held.hook.activeSelf);
            // Scrolling up again from slot 15 wraps round to slot 19, so the hotbar runs from 15
            // to 19.
            Input.SetAxis("Mouse ScrollWheel", 1);
            Engine.Frame();
            Engine.Frame();
            Assert.Same(Slot(19), Held.theirSlot);
        }

        [Fact]
        public void InventoryKeyOpensTheWindowAndSwitchesTheHotbarRow()
        {
            Play();
            // The inventory window shows the hotbar's inventory row and hides the in-game one
            // until Escape.
            Press(KeyCode.I);
            Assert.Equal(GameState.InventoryMenu, GameManager.Instance.gameState);
            Assert.True(BaseUIManager.Instance.BottomPanelWindow.FastInventoryPanel_in_inventory.activeSelf);
            Assert.False(BaseUIManager.Instance.BottomPanelWindow.FastInventoryPanel_ingame.activeSelf);

            Press(KeyCode.Escape);
            Assert.Equal(GameState.InGame, GameManager.Instance.gameState);
            Assert.True(BaseUIManager.Instance.BottomPanelWindow.FastInventoryPanel_ingame.activeSelf);
        }

        [Fact]
        public void DragsSwapMergeAndTrashAndAreSaved()
        {
            Play();
            Put(0, 1, 30, 50);
            Put(1, 1, 30, 50);
            Put(2, 4, 5, 50);
            Press(KeyCode.I);

            // Dropping 30 onto 30 of the same item fills the target to its limit of 50 and leaves
            // 10 behind, since 30 + 30 = 60.
            Drag("Canvas/InventoryWindow/Cell0", "Canvas/InventoryWindow/Cell1");
            Assert.Equal(new[] { 10, 50 }, new[] { Slot(0).quantity[0], Slot(1).quantity[0] });
            // The inventory row's Cell1 is slot 16, one past the first hotbar slot.
            Drag("Canvas/InventoryWindow/Cell2", "Canvas/InGameWindow/BottomPanelWindow/InventoryRow/Cell1");
            Assert.Equal(4, Slot(16).propID[0]);
            Assert.Equal(0, Slot(2).propID[0]);
            // The saved slots already match after the drags, with no explicit save.
            var saved = SaveLoadManager.Instance.SavingData.savingPlayerSlots;
            Assert.Equal(new[] { 10, 50, 0 }, new[] { 0, 1, 2 }.Select(i => saved[i].propQuant));
            Assert.Equal(4, saved[16].propId);

            // Dropping on the window rather than on a cell changes nothing.
            Drag("Canvas/InventoryWindow/Cell0", "Canvas/InventoryWindow");
            Assert.Equal(10, Slot(0).quantity[0]);
            // Trash empties the slot, and the slot is still empty after Restart.
            Drag("Canvas/InventoryWindow/Cell0", "Canvas/InventoryWindow/Trash");
            Assert.Equal(0, Slot(0).propID[0]);
            Restart();
            Assert.Equal(0, Slot(0).propID[0]);
        }

        [Fact]
        public void SelectingACellOpensItsInfoAndClosesTheOther()
        {
            Play();
            Put(0, 1, 3, 50);
            Put(1, 4, 3, 50);
            Press(KeyCode.I);
            // Info windows are named by item id. Selecting a cell opens its item's window and
            // closes the previous one, and closing the inventory closes it too.
            Click("Canvas/InventoryWindow/Cell0");
            Assert.True(Open("Canvas/InventoryWindow/Info1"));
            Click("Canvas/InventoryWindow/Cell1");
            Assert.False(Open("Canvas/InventoryWindow/Info1"));
            Assert.True(Open("Canvas/InventoryWindow/Info4"));
            Press(KeyCode.I);
            Assert.False(Open("Canvas/InventoryWindow/Info4"));

            // The building window behaves the same for its own info windows.
            Click("Canvas/BuildingWindow/Cell0");
            Click("Canvas/BuildingWindow/Cell1");
            Assert.False(Open("Canvas/BuildingWindow/Info105"));
            Assert.True(Open("Canvas/BuildingWindow/Info106"));
        }

        [Fact]
        public void ActionTakesEachEntryOfTheLootInReachThatFits()
        {
            Play();
            Pickable loot = All<Pickable>().First(p => !p.isSlot);
            loot.transform.position = new Vector3(0, 1.2f, 0.8f);
            // The loot carries two entries, items 1 and 4, three of each.
            loot.propID = new[] { 1, 4 };
            loot.quantity = new[] { 3, 3 };
            loot.propCond = new int[2];
            loot.maxStack = new[] { 50, 50 };
            Input.SetAxis("Mouse Y", -30);
            Engine.Frame();
            // Every empty slot gets a full stack of item 2, leaving no room for either entry.
            foreach (int i in Enumerable.Range(0, 20).Where(i => Slot(i).propID[0] == 0)) Put(i, 2, 50, 50);
            // The press shows only the full message and takes nothing.
            Press(KeyCode.Mouse0);
            Assert.Equal(new[] { "Inventory is full" }, Toasts());
            Assert.Equal(2, Slot(0).propID[0]);
            Assert.Equal(new[] { 3, 3 }, loot.quantity);

            // A part stack of item 1 in slot 3 takes the three planks (3 + 3 = 6). Item 4 still
            // has nowhere to go, so the full message shows as well.
            Put(3, 1, 3, 50);
            Engine.Run(2);
            loot.transform.position = new Vector3(0, 1.2f, 0.8f);
            Press(KeyCode.Mouse0);
            Assert.Equal(new[] { "+3 Planks", "Inventory is full" }, Toasts());
            Assert.Equal(6, Slot(3).quantity[0]);
            Assert.DoesNotContain(Enumerable.Range(0, 20), i => Slot(i).propID[0] == 4);
        }

        [Fact]
        public void ActionSpreadsLootOverPartStacksWithoutMakingMore()
        {
            Play();
            Pickable loot = All<Pickable>().First(p => !p.isSlot);
            loot.transform.position = new Vector3(0, 1.2f, 0.8f);
            loot.propID = new[] { 1 };
            loot.quantity = new[] { 30 };
            loot.propCond = new int[1];
            loot.maxStack = new[] { 50 };
            Input.SetAxis("Mouse Y", -30);
            Engine.Frame();
            // 30 spread out: slot 0 goes 40 to 50 (10), slot 1 goes 45 to 50 (5) and the last 15
            // fill empty slot 2, which is 30 in all.
            Put(0, 1, 40, 50);
            Put(1, 1, 45, 50);
            Press(KeyCode.Mouse0);
            Assert.Equal(new[] { 50, 50, 15 }, new[] { 0, 1, 2 }.Select(i => Slot(i).quantity[0]));
        }

        [Fact]
        public void EatingTheHeldMeatRaisesFoodAndUsesItUp()
        {
            Play();
            // One meat with a stack limit of 5; eating it lifts food from 0.5 to about 0.7 and
            // empties the slot.
            Put(16, (int) Raft.Enums.ItemId.CookedMeat, 1, 5);
            Player.Instance.Stats.currentFood = 0.5f;
            Press(KeyCode.Alpha2);
            Assert.True(BaseUIManager.Instance.buttonEat.activeSelf);
            Press(KeyCode.Mouse0);
            Assert.InRange(Player.Instance.Stats.currentFood, 0.69f, 0.7f);
            Assert.Equal(0, Slot(16).propID[0]);
        }

        [Fact]
        public void AWornOutToolBreaksAndLeavesTheHand()
        {
            Play();
            // Condition 10, and each Attack event here costs 5.
            Put(16, (int) Raft.Enums.ItemId.Spear, 1, 1, 10);
            Press(KeyCode.Alpha2);
            Input.SetAxis("Mouse Y", -30);
            Engine.Frame();
            Assert.True(Held.spear.activeSelf);
            // The first Attack leaves 5 and the spear stays held. The second wears it to 0,
            // removing it from the slot, the hand and the attack button.
            Player.Instance.armsAnimator.gameObject.SendMessage("Attack");
            Assert.Equal(5, Slot(16).propCond[0]);
            Assert.True(Held.spear.activeSelf);
            Player.Instance.armsAnimator.gameObject.SendMessage("Attack");
            Assert.Equal(0, Slot(16).propID[0]);
            Assert.False(Held.spear.activeSelf);
            Assert.False(BaseUIManager.Instance.buttonAttack.activeSelf);
        }
    }
}
