/*
 * Drives the game through its own scene to check building and dismantling. Play starts a session
 * with an item in hand and planks in the first slot. Aim moves the player and camera, and Place
 * opens the building menu with the in-hand item, picks a cell and clicks once. Points are given in
 * the start floor's local space through OnFloor, so they follow that floor wherever it sits.
 * Results are read from the save data's record lists and the player's slots, and Restart checks
 * that each piece comes back under the same floor.
 */
using System.Collections.Generic;
using System.Linq;
using PROJECT.Scripts;
using Raft.Enums;
using UnityEngine;
using Xunit;
using static GameManager;

namespace Tests
{
    /// <summary>Building and dismantling the raft through the game's own scene: the menu, build mode, the axe, support, the save.</summary>
    public class BuildingTests : EngineTest
    {
        /// <summary>
        /// Item id that Play puts in hand, in slot 15, for most tests.
        /// </summary>
        const int Hammer = 12;

        static Pickable Slot(int i) => SaveLoadManager.Instance.playerSlots[i];
        static Interactions Builder => Player.Instance.Interactions;
        static SavingData Saved => SaveLoadManager.Instance.SavingData;

        /// <summary>
        /// Overwrites a slot's first entry with an item id, a count, a condition (0 unless given)
        /// and a stack limit of 50; Give(0, 1, 4), for example, leaves four of item 1 in slot 0.
        /// </summary>
        static void Give(int slot, int id, int quantity, int cond = 0)
        {
            Slot(slot).propID[0] = id;
            Slot(slot).quantity[0] = quantity;
            Slot(slot).propCond[0] = cond;
            Slot(slot).maxStack[0] = 50;
        }

        /// <summary>Plays with the item in the first hotbar slot in hand and the planks given, looking from the floor's middle.</summary>
        void Play(int inHand, int planks)
        {
            StartGame();
            Click("Canvas/MainMenuWindow/Play");
            // The in-hand item starts at condition 100, and the tests count its wear down from
            // there to 95.
            Give(15, inHand, 1, 100);
            Give(0, 1, planks);
            ReachLevel(25);
            Engine.Frame();
        }

        /// <summary>The camera at a point, looking at another.</summary>
        static void Aim(Vector3 from, Vector3 at)
        {
            Transform player = Player.Instance.fpsController.transform;
            // The controller is placed 0.65 below the given eye point. The camera's rotation is
            // then set in world space, so it looks at the target whichever way the controller
            // faces.
            player.position = from - new Vector3(0, 0.65f, 0);
            Player.Instance.fpsCamera.transform.rotation = Quaternion.LookRotation(at - from);
            Engine.Frame();
        }

        static Transform StartFloor => Saved.floors[0].Transform;
        /// <summary>
        /// Maps a point in the start floor's local space to world space, through its rotation and
        /// scale, so aims still hold when the floor moves or tilts.
        /// </summary>
        static Vector3 OnFloor(float x, float y, float z) => StartFloor.TransformPoint(new Vector3(x, y, z));

        void BuildMode(string cell)
        {
            // With the hammer in hand, a left press opens the building menu, and the test fails
            // here if it does not.
            Press(KeyCode.Mouse0);
            Assert.Equal(GameState.BuildingMenu, GameManager.Instance.gameState);
            Click("Canvas/BuildingWindow/" + cell);
        }

        /// <summary>Chooses the cell, aims from the middle of the start floor and builds once, then leaves build mode.</summary>
        void Place(string cell, Vector3 at, Vector3? from = null)
        {
            Vector3 eye = from ?? OnFloor(0, 1.65f, -0.3f);
            Aim(eye, eye + Vector3.up);
            BuildMode(cell);
            Aim(eye, at);
            // Two frames pass before the press so build mode can take in the new aim;
            // AFloorIsPlacedAtTheNextPointAndRecorded checks canBuild after the same two frames.
            Engine.Frame();
            Engine.Frame();
            Press(KeyCode.Mouse0);
            Press(KeyCode.Mouse1);
        }

        [Fact]
        public void TheHammerOpensTheMenuAndACellStartsBuildMode()
        {
            // With only two planks the menu opens, but choosing the floor cell leaves the menu up
            // and build mode off.
            Play(Hammer, 2);
            Assert.True(BaseUIManager.Instance.buildingPlan.activeSelf);
            BuildMode("FloorCell");
            Assert.Equal(GameState.BuildingMenu, GameManager.Instance.gameState);
            Assert.False(Builder.buildMode);
            Press(KeyCode.Escape);
            Assert.Equal(GameState.InGame, GameManager.Instance.gameState);

            // Four planks are enough, so the cell starts build mode and closes the menu; Escape
            // then leaves build mode with the building plan still shown.
            Give(0, 1, 4);
            BuildMode("FloorCell");
            Assert.Equal(GameState.InGame, GameManager.Instance.gameState);
            Assert.True(Builder.buildMode);
            Press(KeyCode.Escape);
            Assert.False(Builder.buildMode);
            Assert.True(BaseUIManager.Instance.buildingPlan.activeSelf);

            BuildingScript floor = GameObject.Find("Canvas/BuildingWindow/FloorCell").GetComponent<BuildingScript>();
            // Check compares the cell's cost with the slots again: bttnAct is true with four
            // planks and false once Give sets them back to two.
            floor.Check(null);
            Assert.True(floor.bttnAct);
            Give(0, 1, 2);
            floor.Check(null);
            Assert.False(floor.bttnAct);
        }

        [Fact]
        public void AFloorIsPlacedAtTheNextPointAndRecorded()
        {
            // Six planks go in and 2 remain after one floor, so a floor costs 4; the hammer's
            // condition drops from 100 to 95.
            Play(Hammer, 6);
            BuildMode("FloorCell");
            Aim(OnFloor(0, 1.65f, -0.5f), OnFloor(0, 0.1f, 2f));
            Engine.Frame();
            Engine.Frame();
            Assert.True(Builder.canBuild);
            Press(KeyCode.Mouse0);

            Assert.Equal(2, Saved.floors.Count);
            Assert.True(Vector3.Distance(OnFloor(0, 0, 2), Saved.floors[1].Transform.position) < 0.1f);
            Assert.Equal(2, Slot(0).quantity[0]);
            Assert.Equal(95, Slot(15).propCond[0]);
            // When aimed at the same spot again, the place is now taken, so canBuild goes false
            // and a further press adds no floor.
            Engine.Frame();
            Engine.Frame();
            Assert.False(Builder.canBuild);
            Press(KeyCode.Mouse0);
            Assert.Equal(2, Saved.floors.Count);
        }
    
        [Fact]
        public void PiecesStayUnderTheirFloorAfterARestartAndTheAxeTakesThemOff()
        {
            // The wall and the ceiling together take 20 planks down to 13, so the two cost 7.
            Play(Hammer, 20);
            Place("Cell2", OnFloor(0, 1.2f, 1f));
            Place("Cell6", OnFloor(0, 2.6f, 0.3f));
            Assert.Equal(StartFloor, Saved.walls[0].Transform.parent);
            Assert.Equal(StartFloor, Saved.ceils[0].Transform.parent);
            Assert.Equal(13, Slot(0).quantity[0]);

            Restart();
            Click("Canvas/MainMenuWindow/Play");
            Assert.Equal(StartFloor, Saved.walls[0].Transform.parent);
            Assert.Equal(StartFloor, Saved.ceils[0].Transform.parent);

            Give(15, (int)ItemId.Axe, 1, 100);
            WallTorchController wall = Saved.walls[0].Transform.GetComponent<WallTorchController>();
            // A torch is added to the wall and struck with the axe first; hasTorches falling to 0
            // shows that the torch came off.
            wall.AddTorch(1);
            Aim(OnFloor(0, 1.65f, -0.3f), wall.torchRight.transform.position);
            Press(KeyCode.Mouse0);
            Assert.Equal(0, wall.hasTorches);

            // Striking the wall also takes off the ceiling over it, and Engine.Run gives the
            // removal a tenth of a second. After both strikes the axe's condition ends at 95.
            Aim(OnFloor(0, 1.65f, -0.3f), OnFloor(0, 1.2f, 1f));
            Press(KeyCode.Mouse0);
            Engine.Run(0.1f);
            Assert.Empty(Saved.walls);
            Assert.Empty(Saved.ceils);
            Assert.Equal(95, Slot(15).propCond[0]);

            // After Restart the save holds neither piece and only the start floor.
            Restart();
            Assert.Empty(Saved.walls);
            Assert.Single(Saved.floors);
        }

        [Fact]
        public void APlanterIsPlacedOnAFloorWithAWallOnItsEdgeAsTheRaftTilts()
        {
            Play(Hammer, 20);
            Give(1, 3, 10);
            Place("Cell2", OnFloor(0, 1.2f, 1f));
            // The planter is aimed at the start floor's middle from 1.6 behind it, with the wall
            // from Cell2 on the floor's edge.
            Place("Cell15", OnFloor(0, 0.3f, 0), OnFloor(0, 1.65f, -1.6f));
            Assert.Single(Saved.palmBoxs);
        }

        /// <summary>
        /// Reads every public field of the save data by reflection and keeps the ones holding
        /// records of placed pieces, so a new record list is counted without any change to the
        /// test.
        /// </summary>
        static IEnumerable<IEnumerable<SavingBuildableItem>> Records() =>
            typeof(SavingData).GetFields().Select(f => f.GetValue(Saved)).OfType<IEnumerable<SavingBuildableItem>>();

        /// <summary>Each placed piece's parent id, its parent's id and its place there, from every record but the floors'.</summary>
        static List<(int, int, Vector3)> Parents() => Records().SelectMany(list => list).Where(r => !(r is SBIFloor))
            .Select(r => ((int)((dynamic)r).pid, r.Transform.parent.GetComponent<Floor>().id, r.Transform.localPosition)).ToList();

        [Fact]
        public void EveryKindOfPieceComesBackUnderItsParentAfterARestart()
        {
            // Slot 15's condition is raised to 1000 because the 22 pieces built through Place cost
            // 5 each, 110 in all, which is more than a condition of 100 allows.
            Play(Hammer, 50);
            Give(1, 2, 50);
            Give(2, 3, 50);
            Give(3, 10, 50);
            Give(4, 42, 50);
            Give(5, 1, 50);
            Give(6, 1, 50);
            Slot(15).propCond[0] = 1000;
            // Seven floors round the start floor, a bed over the first two; a wall, a ceiling over it and on the
            // ceiling a door, a window, a column and stairs; spikes and a net on outer edges; the other pieces
            // on the floors' middles, the planter as Interactions places it (its build check stands among fewer pieces in DeviceTests).
            int[,] floors = { { 0, 2 }, { 0, -2 }, { 2, 0 }, { -2, 0 }, { 2, 2 }, { 2, -2 }, { -2, 2 } };
            for (int i = 0; i < 7; i++)
            {
                // Floors 0 to 3 are aimed at from the start floor's middle, and the corner floors
                // 4 to 6 from a point level with them in z; for example, i = 4 places at (2, 0.1,
                // 2) from (0, 1.65, 2).
                Place("FloorCell", OnFloor(floors[i, 0], 0.1f, floors[i, 1]), OnFloor(0, 1.65f, i < 4 ? 0 : floors[i, 1]));
                if (i == 0) Place("Cell2", OnFloor(0, 1.2f, 1f));
                if (i == 0) Place("Cell6", OnFloor(0, 2.6f, 0.3f));
                if (i == 1) Place("Cell13", OnFloor(0, 0.3f, 0), OnFloor(0, 1.65f, 0.8f));
            }
            Place("Cell4", OnFloor(0, 3.5f, 1), OnFloor(0, 4.25f, -0.3f));
            Place("Cell5", OnFloor(-1, 3.5f, -1), OnFloor(0, 4.25f, -0.3f));
            Place("Cell7", OnFloor(0, 2.9f, 0), OnFloor(0, 4.25f, 0.8f));
            Place("Cell3", OnFloor(1, 3.5f, 0), OnFloor(0, 4.25f, -0.3f));
            Place("Cell9", OnFloor(3, 0.3f, 0), OnFloor(2, 1.65f, 0));
            Place("Cell10", OnFloor(-3, 0.3f, 0), OnFloor(-2, 1.65f, 0));
            string[] middles = { "Cell0", "Cell1", "Cell8", "Cell14", "Cell11", "Cell16" };
            for (int i = 0; i < middles.Length; i++)
            {
                // Skips floor 1; for example, i = 1 gives f = 2, so the piece goes on the floor at
                // (2, 0), aimed at from 1.2 further along z.
                int f = i == 0 ? 0 : i + 1;
                Place(middles[i], OnFloor(floors[f, 0], 0.3f, floors[f, 1]), OnFloor(floors[f, 0], 1.65f, floors[f, 1] + 1.2f));
            }
            // The planter is created under the second floor record, keeping the prefab's local
            // placement, and is recorded through AddNewBuildable instead of being built.
            SaveLoadManager.Instance.AddNewBuildable(ItemId.PalmBox, Object.Instantiate(SaveLoadManager.Instance.prefabs[11], Saved.floors[1].Transform, false).transform);
            Assert.All(Records(), Assert.NotEmpty);
            // The 24 records are the start floor, 7 new floors, 15 other built pieces and the
            // planter.
            Assert.Equal(24, Records().Sum(list => list.Count()));
            List<(int, int, Vector3)> placed = Parents();

            Restart();
            // The list after Restart must match element by element, in order: the same pid, parent
            // floor id and local position for each piece.
            Assert.Equal(placed, Parents());
        }
    }
}
