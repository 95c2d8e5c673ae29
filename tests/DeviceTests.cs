/*
 * Exercises the raft's devices in the running scene. Each test stocks the slots at level 25 and
 * builds a device from the building window onto the first saved floor. It then aims the camera and
 * presses Action, checking the device's fields and the item in slot 15. Positions are given in
 * that floor's local space, so they follow the floor wherever it lies. Continue restarts and
 * presses Play again, and the tests fetch the device from the saved data again before reading it.
 */
using PROJECT.Scripts;
using Raft.Enums;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static GameManager;

namespace Tests
{
    /// <summary>The raft's devices, built on the start floor and used with Action as the player does; their state after a restart.</summary>
    public class DeviceTests : EngineTest
    {
        /// <summary>
        /// Slots come from SaveLoadManager.playerSlots; Hand is slot 15, the slot whose item Action
        /// uses throughout these tests.
        /// </summary>
        static Pickable Slot(int i) => SaveLoadManager.Instance.playerSlots[i];
        static Pickable Hand => Slot(15);
        static SavingData Saved => SaveLoadManager.Instance.SavingData;
        /// <summary>
        /// Turns a point in the first floor's local space into world space, so (0, 0.3, 0) is 0.3
        /// above the floor's middle wherever the floor sits.
        /// </summary>
        static Vector3 OnFloor(float x, float y, float z) => Saved.floors[0].Transform.TransformPoint(new Vector3(x, y, z));
        static GameObject Arms => Player.Instance.armsAnimator.gameObject;

        /// <summary>
        /// cond defaults to 100; materials get 0, and the water maker test passes 90 to show a
        /// cup's condition carried over to the cup it becomes.
        /// </summary>
        static void Give(int slot, ItemId id, int quantity = 1, int cond = 100)
        {
            Slot(slot).propID[0] = (int)id;
            Slot(slot).quantity[0] = quantity;
            Slot(slot).propCond[0] = cond;
            Slot(slot).maxStack[0] = 50;
        }

        static void Aim(Vector3 from, Vector3 at)
        {
            // The controller goes 0.65 below the eye point from, and the camera turns toward at.
            // The frame lets the new pose apply before any press.
            Player.Instance.fpsController.transform.position = from - new Vector3(0, 0.65f, 0);
            Player.Instance.fpsCamera.transform.rotation = Quaternion.LookRotation(at - from);
            Engine.Frame();
        }

        /// <summary>Plays with a hammer and the materials, builds the building menu's cell on the start floor's middle, and aims at it.</summary>
        void Build(string cell)
        {
            Play();
            // The device goes 0.3 above the floor's middle, placed from eye height 1.6 toward the
            // floor's -z side.
            Place(cell, OnFloor(0, 0.3f, 0), OnFloor(0, 1.65f, -1.6f));
            AimAtDevice();
        }

        /// <summary>Plays with a hammer in hand and the materials.</summary>
        void Play()
        {
            StartGame();
            EventSystem.Click(GameObject.Find("Canvas/MainMenuWindow/Play"));
            // One frame after Play comes before the level and slots are set.
            Engine.Frame();
            ReachLevel(25);
            Give(15, (ItemId)12);
            Give(0, ItemId.Wood, 50, 0);
            Give(1, (ItemId)2, 50, 0);
            Give(2, (ItemId)10, 50, 0);
            Give(3, (ItemId)42, 50, 0);
            Give(4, ItemId.Dirt, 50, 0);
            Engine.Frame();
        }

        static void Place(string cell, Vector3 at, Vector3 from)
        {
            // Order matters: a press, the cell click, a frame, the aim, another frame, then the
            // placing press and finally Mouse1. The frames let the chosen cell and the new view
            // apply before the placing press.
            Press(KeyCode.Mouse0);
            EventSystem.Click(GameObject.Find("Canvas/BuildingWindow/" + cell));
            Engine.Frame();
            Aim(from, at);
            Engine.Frame();
            Press(KeyCode.Mouse0);
            Press(KeyCode.Mouse1);
        }

        /// <summary>
        /// Eye 0.9 toward -z from the floor's middle, looking at 0.5 above the middle, where Build
        /// puts the device.
        /// </summary>
        static void AimAtDevice() => Aim(OnFloor(0, 1.65f, -0.9f), OnFloor(0, 0.5f, 0));

        static void Rain()
        {
            // Sets the rain fields directly, so the weather code sees rain without waiting for the
            // weather to change.
            WeatherManager.Instance.rain = WeatherManager.Instance.rainy = true;
            WeatherManager.Instance.rainEnd = 24;
            WeatherManager.Instance.cloudiness = 0.9f;
        }

        void Continue()
        {
            Restart();
            EventSystem.Click(GameObject.Find("Canvas/MainMenuWindow/Play"));
            Engine.Frame();
        }

        /// <summary>Action with the place or take animation, which hands the item over at its CanTake event.</summary>
        static void Use()
        {
            // CanTake and TakeEnd are sent to the arms object by hand, so the item changes over
            // without waiting for the animation to reach those events; each is followed by a
            // frame.
            Press(KeyCode.Mouse0);
            Arms.SendMessage("CanTake");
            Engine.Frame();
            Arms.SendMessage("TakeEnd");
            Engine.Frame();
        }

        [Fact]
        public void TheFirePlaceCooksFishLeavesFatForOilAndKeepsItsFoodAfterARestart()
        {
            Build("Cell1");
            FirePlace fire = Saved.furnaces[0].Transform.GetComponentInChildren<FirePlace>();
            // An empty bottle is not fuel, so the fire place gets no wood from it.
            Give(15, ItemId.EmptyBottle);
            Use();
            Assert.False(fire.gotWood);
            // Two wood, then raw fish, light the fire and leave the hand empty.
            Give(15, ItemId.Wood, 2, 0);
            Use();
            Give(15, ItemId.RawFish, 1, 0);
            Use();
            Assert.True(fire.fire.activeSelf);
            Assert.Equal(0, Hand.propID[0]);

            // The raw fish is still on the fire after the restart, and cooking carries on until it
            // turns into cooked fish.
            Continue();
            fire = Saved.furnaces[0].Transform.GetComponentInChildren<FirePlace>();
            Assert.Equal((int)ItemId.RawFish, fire.foodType);
            Engine.Run(11);
            Assert.Equal((int)ItemId.CookedFish, fire.foodType);
            AimAtDevice();
            // A bottle is not what the fire place takes food into, so it stays in the hand; only
            // the empty hand after it takes the cooked fish.
            Give(15, ItemId.EmptyBottle);
            Use();
            Assert.Equal((int)ItemId.EmptyBottle, Hand.propID[0]);
            Give(15, 0, 0, 0);
            Use();
            Assert.Equal((int)ItemId.CookedFish, Hand.propID[0]);
            // A plain press with an empty cup, without the take animation, collects the fat left
            // behind as oil and clears gotFat.
            Give(15, ItemId.EmptyCup);
            Press(KeyCode.Mouse0);
            Assert.Equal((int)ItemId.Oil, Hand.propID[0]);
            Assert.False(fire.gotFat);

            // A fresh fire of one wood and meat goes out in the rain and loses its wood.
            Give(15, ItemId.Wood, 1, 0);
            Use();
            Give(15, ItemId.RawMeat, 1, 0);
            Use();
            Assert.True(fire.fire.activeSelf);
            Rain();
            Engine.Run(3);
            Assert.False(fire.fire.activeSelf);
            Assert.False(fire.gotWood);
        }

        [Fact]
        public void TheWaterMakerFillsACupFromSeaWaterThatRaisesWaterWhenDrunk()
        {
            Build("Cell0");
            WaterMaker maker = Saved.waterMakers[0].Transform.GetComponentInChildren<WaterMaker>();
            Give(15, ItemId.RawFish, 1, 0);
            Use();
            Give(15, ItemId.Wood, 2, 0);
            Use();
            // The cup goes in with condition 90, which the cup of water keeps when it is taken
            // out.
            Give(15, ItemId.EmptyCup, 1, 90);
            Use();
            Assert.True(maker.gotWood && maker.gotCup);
            Give(15, ItemId.EmptyBottle);
            // Aiming at a point level with the floor and 2 toward -z fills the empty bottle with
            // dirty water.
            Aim(OnFloor(0, 1.65f, -0.9f), OnFloor(0, 0, -2f));
            Press(KeyCode.Mouse0);
            Assert.Equal((int)ItemId.FullBottleOfDirtyWater, Hand.propID[0]);
            // Pouring the water in gives the bottle back empty; with wood and cup already in, the
            // fire lights.
            AimAtDevice();
            Press(KeyCode.Mouse0);
            Assert.Equal((int)ItemId.EmptyBottle, Hand.propID[0]);
            Assert.True(maker.fire.activeSelf);

            Continue();
            maker = Saved.waterMakers[0].Transform.GetComponentInChildren<WaterMaker>();
            // Water, wood and cup all survive the restart, and the maker becomes ready within the
            // run that follows.
            Assert.True(maker.gotWater && maker.gotWood && maker.gotCup);
            Engine.Run(21);
            Assert.True(maker.ready);
            AimAtDevice();
            Give(15, 0, 0, 0);
            Use();
            Assert.Equal((int)ItemId.CupOfWater, Hand.propID[0]);
            Assert.Equal(90, Hand.propCond[0]);
            // Drinking from 0.5 adds 0.25, giving 0.75 to two decimal places, and leaves an empty
            // cup in hand.
            Player.Instance.Stats.currentWater = 0.5f;
            Press(KeyCode.Mouse0);
            Assert.Equal(0.75f, Player.Instance.Stats.currentWater, 2);
            Assert.Equal((int)ItemId.EmptyCup, Hand.propID[0]);
        }

        [Fact]
        public void ThePlanterGrowsAPalmWithCoconutsAndTheAxeHarvestsIt()
        {
            Build("Cell15");
            PalmBox box = Saved.palmBoxs[0].Transform.GetComponentInChildren<PalmBox>();
            // A seed offered before any dirt is refused.
            Give(15, ItemId.CoconutSeed, 1, 0);
            Press(KeyCode.Mouse0);
            Assert.False(box.gotSeeds);
            // Dirt, then seed, then dirty water set all three flags and hand the bottle back
            // empty.
            Give(15, ItemId.Dirt, 1, 0);
            Press(KeyCode.Mouse0);
            Give(15, ItemId.CoconutSeed, 1, 0);
            Press(KeyCode.Mouse0);
            Give(15, ItemId.FullBottleOfDirtyWater);
            Press(KeyCode.Mouse0);
            Assert.True(box.gotDirt && box.gotSeeds && box.wet);
            Assert.Equal((int)ItemId.EmptyBottle, Hand.propID[0]);

            Continue();
            box = Saved.palmBoxs[0].Transform.GetComponentInChildren<PalmBox>();
            Assert.True(box.gotDirt && box.gotSeeds && box.wet);
            Engine.Run(5);
            Assert.True(box.currAnimTime >= 1);
            // The first coconut is set just under maxSize with grow off, so the run that follows
            // produces a Coconut(Clone) without waiting for it to grow.
            box.nut_1_script.currSize = box.nut_1_script.maxSize - 0.00005f;
            box.nut_1_script.grow = false;
            Engine.Run(5);
            Assert.NotNull(GameObject.Find("Coconut(Clone)"));

            // Building may have used some wood, so slot 0 may or may not be full. Summing it with
            // slot 5, the first slot past the stocked ones, counts the axe's 10 wood wherever it
            // lands.
            int wood = Slot(0).quantity[0];
            Give(15, ItemId.Axe);
            AimAtDevice();
            Press(KeyCode.Mouse0);
            Assert.Equal(wood + 10, Slot(0).quantity[0] + Slot(5).quantity[0]);
            Assert.False(box.gotSeeds);
        }

        [Fact]
        public void APlanterInLongRainDriesOnceAndKeepsOneWetnessLoop()
        {
            Build("Cell15");
            PalmBox box = Saved.palmBoxs[0].Transform.GetComponentInChildren<PalmBox>();
            Rain();
            // Rain is already falling when the dirt goes in, and the box turns wet.
            Engine.Run(1.5f);
            Give(15, ItemId.Dirt, 1, 0);
            Press(KeyCode.Mouse0);
            Assert.True(box.wet);
            // The 0.2 timer runs out during the first run while rain still falls. Over the next 2
            // seconds the timer must then fall by 2 to one decimal; a fall of 4 would mean two
            // countdowns running at once.
            box.wetTimer = 0.2f;
            Engine.Run(1);
            float timer = box.wetTimer;
            Engine.Run(2);
            Assert.Equal(timer - 2, box.wetTimer, 1);
        }

        [Fact]
        public void APlanterWateredThenSeededBeforeTheRainKeepsOneWetnessLoop()
        {
            Build("Cell15");
            PalmBox box = Saved.palmBoxs[0].Transform.GetComponentInChildren<PalmBox>();
            Give(15, ItemId.Dirt, 1, 0);
            Press(KeyCode.Mouse0);
            Give(15, ItemId.FullBottleOfDirtyWater);
            Press(KeyCode.Mouse0);
            Give(15, ItemId.CoconutSeed, 1, 0);
            Press(KeyCode.Mouse0);
            Assert.True(box.wet && box.gotSeeds);
            // After 5 seconds the watering's countdown is running. Rain arriving then must not
            // start a second one, so over 3 seconds the timer falls by 3.
            Engine.Run(5);
            float timer = box.wetTimer;
            Rain();
            Engine.Run(3);
            Assert.Equal(timer - 3, box.wetTimer, 1);
        }

        [Fact]
        public void AWallTorchPutOutAndLitAgainBurnsOneSecondASecond()
        {
            Play();
            // The wall goes 1 toward +z of the floor's middle at height 1.2, placed from just
            // behind the middle.
            Place("Cell2", OnFloor(0, 1.2f, 1f), OnFloor(0, 1.65f, -0.3f));
            WallTorchController wall = Saved.walls[0].Transform.GetComponent<WallTorchController>();
            // The test works with the right-hand torch, its timer starting at burnTime.
            wall.AddTorch(1);
            wall.timerR = wall.burnTime;
            Give(15, 0, 0, 0);
            Aim(OnFloor(0, 1.65f, -0.3f), wall.torchRight.transform.position);
            // One press lights the torch. After 1.5 seconds one press puts it out and the next
            // lights it again. Over the next 10 seconds the timer must fall by 9 to 11; a doubled
            // countdown would take about 20.
            Press(KeyCode.Mouse0);
            Engine.Run(1.5f);
            Press(KeyCode.Mouse0);
            Press(KeyCode.Mouse0);
            float timer = wall.timerR;
            Engine.Run(10);
            Assert.InRange(timer - wall.timerR, 9, 11);
        }

        [Fact]
        public void TorchesTakeOilLightGoOutInTheRainAndBurnDown()
        {
            Build("Cell11");
            FloorTorch torch = Saved.floorTorches[0].Transform.GetComponent<FloorTorch>();
            // Wood alone shows the floor torch tutorial but gives no fat.
            Give(15, ItemId.Wood, 1, 0);
            Press(KeyCode.Mouse0);
            Assert.True(TutorialManager.Instance.floorTorchTutor.activeSelf);
            Assert.False(torch.gotFat);
            // Oil is taken and the cup comes back empty; the press after that lights the torch.
            Give(15, ItemId.Oil);
            Press(KeyCode.Mouse0);
            Assert.True(torch.gotFat);
            Assert.Equal((int)ItemId.EmptyCup, Hand.propID[0]);
            Press(KeyCode.Mouse0);
            Assert.True(torch.isActive && torch.fire.activeSelf);

            Continue();
            torch = Saved.floorTorches[0].Transform.GetComponent<FloorTorch>();
            // Still burning after the restart.
            Assert.True(torch.isActive && torch.fire.activeSelf);
            AimAtDevice();
            // One press puts it out and the next relights it, after which the timer falls by about
            // 10 over 10 seconds.
            Press(KeyCode.Mouse0);
            Assert.False(torch.fire.activeSelf);
            Press(KeyCode.Mouse0);
            float timer = torch.timer;
            Engine.Run(10);
            Assert.InRange(timer - torch.timer, 9, 11);
            // Rain puts the torch out.
            Rain();
            Engine.Run(5);
            Assert.False(torch.fire.activeSelf);
            // With the rain cleared and only 2 left on the timer, a relit torch burns down within
            // 4 seconds and its fat is gone.
            WeatherManager.Instance.rain = WeatherManager.Instance.rainy = false;
            torch.timer = 2;
            Press(KeyCode.Mouse0);
            Engine.Run(4);
            Assert.False(torch.gotFat);

            // A wall torch, built on a wall at the floor's edge.
            Give(15, (ItemId)12);
            // A second wall is built at the same spot, placed from an eye moved 0.5 along x.
            Place("Cell2", OnFloor(0, 1.2f, 1f), OnFloor(0.5f, 1.65f, -0.3f));
            WallTorchController wall = Saved.walls[0].Transform.GetComponent<WallTorchController>();
            Vector3 point = wall.torchRight.transform.position;
            // Cell12 puts a torch at the wall's right-hand torch point, and hasTorches counts it.
            Place("Cell12", point, OnFloor(0.5f, 1.65f, -0.5f));
            Assert.Equal(1, wall.hasTorches);
            Give(15, 0, 0, 0);
            Aim(OnFloor(0.5f, 1.65f, -0.5f), point);
            // Press to light, press to put out, press to relight; the rain then puts the wall
            // torch out too.
            Press(KeyCode.Mouse0);
            Assert.True(wall.fireRight.activeSelf);
            Press(KeyCode.Mouse0);
            Assert.False(wall.fireRight.activeSelf);
            Press(KeyCode.Mouse0);
            Rain();
            Engine.Run(5);
            Assert.False(wall.fireRight.activeSelf);
        }

        [Fact]
        public void TheDoorOpensAndClosesWithAction()
        {
            Play();
            Place("Cell3", OnFloor(0, 1.2f, 1f), OnFloor(0, 1.65f, -0.3f));
            Door door = Saved.doors[0].Transform.GetComponentInChildren<Door>();
            // The view still faces the door after placing, so Action opens it to 105 degrees
            // within 4 seconds.
            Press(KeyCode.Mouse0);
            Engine.Run(4);
            Assert.Equal(105, door.door.localEulerAngles.y, 1);

            // Aiming at a point on the door leaf itself, a second press swings it back to 0.
            Aim(OnFloor(0, 1.65f, -0.3f), door.door.TransformPoint(new Vector3(0, 1.2f, 0.5f)));
            Press(KeyCode.Mouse0);
            Engine.Run(4);
            Assert.Equal(0, door.door.localEulerAngles.y, 1);
        }

        [Fact]
        public void TheChestWindowShowsTheChestsCellsAndKeepsWhatIsDraggedInAfterARestart()
        {
            Build("Cell8");
            // The chest row's cells follow slot 15: Cell1 is slot 16 and Cell2 is slot 17.
            Give(16, ItemId.RawFish, 3, 0);
            Press(KeyCode.Mouse0);
            Assert.Equal(GameState.ChestInventory, GameManager.Instance.gameState);
            // Dragging the fish into chest cell 4 empties slot 16.
            EventSystem.Drag(GameObject.Find("Canvas/InGameWindow/BottomPanelWindow/ChestRow/Cell1"), GameObject.Find("Canvas/ChestInventoryWindow/Cell4"));
            Engine.Frame();
            Assert.Equal(0, Slot(16).propID[0]);
            Press(KeyCode.Escape);
            Assert.Equal(GameState.InGame, GameManager.Instance.gameState);

            Continue();
            AimAtDevice();
            Press(KeyCode.Mouse0);
            Assert.Equal(GameState.ChestInventory, GameManager.Instance.gameState);
            // Chest cells expose their Pickable through MyId; cell 4 still holds the fish after
            // the restart.
            Assert.Equal((int)ItemId.RawFish, GameObject.Find("Canvas/ChestInventoryWindow/Cell4").GetComponent<MyId>().slot.propID[0]);
            EventSystem.Drag(GameObject.Find("Canvas/ChestInventoryWindow/Cell4"), GameObject.Find("Canvas/InGameWindow/BottomPanelWindow/ChestRow/Cell2"));
            Engine.Frame();
            Press(KeyCode.Escape);

            // After a second restart the 3 fish sit in slot 17 and the chest's saved IDs at index
            // 4 are cleared.
            Continue();
            Assert.Equal(3, Slot(17).quantity[0]);
            Assert.Equal(0, Saved.chests[0].IDs[4]);
        }

        [Fact]
        public void AtTheTableEatingGivesMore()
        {
            Build("Cell14");
            // Action with an empty hand sits the player at the table.
            Give(15, 0, 0, 0);
            Press(KeyCode.Mouse0);
            Assert.True(Player.Instance.Interactions.isSitting);
            // At the table the meat lifts food from 0.5 into 0.8 to 0.85; the inventory test
            // eating the same meat away from a table gets 0.69 to 0.7.
            Give(15, ItemId.CookedMeat, 2, 0);
            Player.Instance.Stats.currentFood = 0.5f;
            Press(KeyCode.Mouse0);
            Assert.InRange(Player.Instance.Stats.currentFood, 0.8f, 0.85f);
            Engine.Run(1);
            // Mouse1 stands the player up and gives movement back.
            Press(KeyCode.Mouse1);
            Engine.Run(1);
            Assert.False(Player.Instance.Interactions.isSitting);
            Assert.True(Player.Instance.fpsController.enabled);
        }

        [Fact]
        public void TheBedSleepsOnlyAtNightAndWakesAtSevenTheNextDay()
        {
            Play();
            // A second floor piece goes 2 toward -z of the middle before the bed is placed.
            Place("FloorCell", OnFloor(0, 0.1f, -2), OnFloor(0, 1.65f, 0));
            Aim(OnFloor(0, 1.65f, 0), OnFloor(0, 10, 0));
            Place("Cell13", OnFloor(0, 0.3f, 0), OnFloor(0, 1.65f, 1.2f));
            Assert.Single(Saved.beds);
            Give(15, 0, 0, 0);
            Aim(OnFloor(0, 1.65f, 1.2f), Saved.beds[0].Transform.Find("bed").position);
            // At cycle 12 the bed refuses sleep.
            WeatherManager.Instance.cycle = 12;
            Press(KeyCode.Mouse0);
            Assert.False(Player.Instance.Interactions.isSleeping);
            // At cycle 20 the player sleeps and movement is switched off.
            WeatherManager.Instance.cycle = 20;
            int day = WeatherManager.Instance.days;
            Press(KeyCode.Mouse0);
            Assert.True(Player.Instance.Interactions.isSleeping);
            Assert.False(Player.Instance.fpsController.enabled);
            // Within 3 seconds the day advances and the cycle lands between 7 and 7.1.
            Engine.Run(3);
            Assert.Equal(day + 1, WeatherManager.Instance.days);
            Assert.InRange(WeatherManager.Instance.cycle, 7, 7.1f);
            // Two seconds more and the player is awake and can move.
            Engine.Run(2);
            Assert.False(Player.Instance.Interactions.isSleeping);
            Assert.True(Player.Instance.fpsController.enabled);
        }
    }
}
