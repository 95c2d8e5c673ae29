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
        static Pickable Slot(int i) => SaveLoadManager.Instance.playerSlots[i];
        static Pickable Hand => Slot(15);
        static SavingData Saved => SaveLoadManager.Instance.SavingData;
        static Vector3 OnFloor(float x, float y, float z) => Saved.floors[0].Transform.TransformPoint(new Vector3(x, y, z));
        static GameObject Arms => Player.Instance.armsAnimator.gameObject;

        static void Give(int slot, ItemId id, int quantity = 1, int cond = 100)
        {
            Slot(slot).propID[0] = (int)id;
            Slot(slot).quantity[0] = quantity;
            Slot(slot).propCond[0] = cond;
            Slot(slot).maxStack[0] = 50;
        }

        static void Aim(Vector3 from, Vector3 at)
        {
            Player.Instance.fpsController.transform.position = from - new Vector3(0, 0.65f, 0);
            Player.Instance.fpsCamera.transform.rotation = Quaternion.LookRotation(at - from);
            Engine.Frame();
        }

        /// <summary>Plays with a hammer and the materials, builds the building menu's cell on the start floor's middle, and aims at it.</summary>
        void Build(string cell)
        {
            StartGame();
            EventSystem.Click(GameObject.Find("Canvas/MainMenuWindow/Play"));
            Engine.Frame();
            Player.Instance.Stats.lvl = 25;
            foreach (var levelLock in Object.FindObjectsOfType<CraftButtonLevelDependency>()) levelLock.Sync();
            Give(15, (ItemId)12);
            Give(0, ItemId.Wood, 50, 0);
            Give(1, (ItemId)2, 50, 0);
            Give(2, (ItemId)10, 50, 0);
            Give(3, (ItemId)42, 50, 0);
            Engine.Frame();
            Press(KeyCode.Mouse0);
            EventSystem.Click(GameObject.Find("Canvas/BuildingWindow/" + cell));
            Engine.Frame();
            Aim(OnFloor(0, 1.65f, -0.9f), OnFloor(0, 0.3f, 0));
            Engine.Frame();
            Press(KeyCode.Mouse0);
            Press(KeyCode.Mouse1);
            AimAtDevice();
        }

        static void AimAtDevice() => Aim(OnFloor(0, 1.65f, -1.2f), OnFloor(0, 0.5f, 0));

        /// <summary>Action with the place or take animation, which hands the item over at its CanTake event.</summary>
        static void Use()
        {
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
            Give(15, ItemId.EmptyBottle);
            Use();
            Assert.False(fire.gotWood);
            Give(15, ItemId.Wood, 2, 0);
            Use();
            Give(15, ItemId.RawFish, 1, 0);
            Use();
            Assert.True(fire.fire.activeSelf);
            Assert.Equal(0, Hand.propID[0]);

            Restart();
            EventSystem.Click(GameObject.Find("Canvas/MainMenuWindow/Play"));
            fire = Saved.furnaces[0].Transform.GetComponentInChildren<FirePlace>();
            Assert.Equal((int)ItemId.RawFish, fire.foodType);
            Engine.Run(11);
            Assert.Equal((int)ItemId.CookedFish, fire.foodType);
            AimAtDevice();
            Use();
            Assert.Equal((int)ItemId.CookedFish, Hand.propID[0]);
            Give(15, ItemId.EmptyCup);
            Press(KeyCode.Mouse0);
            Assert.Equal((int)ItemId.Oil, Hand.propID[0]);
            Assert.False(fire.gotFat);
        }
    }
}
