/*
 * Runs the game's systems together in its own scene. Items are built from the building window onto
 * the first saved floor, and loot is pushed toward them. The state is then read from the saved
 * lists, the player's slots and health. Play stocks the materials and the level before anything is
 * built.
 */
using System.Linq;
using PROJECT.Scripts;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Tests
{
    /// <summary>Where the game's parts meet on its own scene: built nets and spikes, loot past the raft.</summary>
    public class IntegrationTests : EngineTest
    {
        static Pickable Slot(int i) => Player.Instance.inventory.inventory[i];
        static Shark Shark => GameManager.Instance.shark;
        static Transform StartFloor => SaveLoadManager.Instance.SavingData.floors[0].Transform;

        /// <summary>
        /// Condition 100 and a stack limit of 50 for every slot written; only element 0 of each
        /// array is set.
        /// </summary>
        static void Give(int slot, int id, int quantity)
        {
            Slot(slot).propID[0] = id;
            Slot(slot).quantity[0] = quantity;
            Slot(slot).propCond[0] = 100;
            Slot(slot).maxStack[0] = 50;
        }

        /// <summary>Plays at level 25 with the item in the first hotbar slot and planks, scrap and rope.</summary>
        void Play(int inHand)
        {
            StartGame();
            Click("Canvas/MainMenuWindow/Play");
            Give(15, inHand, 1);
            Give(0, 1, 30);
            Give(1, 2, 30);
            Give(2, 10, 30);
            ReachLevel(25);
            Engine.Frame();
        }

        static void Place(string cell, Vector3 floorPoint)
        {
            Press(KeyCode.Mouse0);
            Click("Canvas/BuildingWindow/" + cell);
            // Eye 0.3 toward -z of the floor's middle at height 1.65; the short run lets the
            // chosen cell and the view apply before the placing press.
            Vector3 eye = StartFloor.TransformPoint(new Vector3(0, 1.65f, -0.3f));
            Player.Instance.fpsController.transform.position = eye - new Vector3(0, 0.65f, 0);
            Player.Instance.fpsCamera.transform.rotation = Quaternion.LookRotation(StartFloor.TransformPoint(floorPoint) - eye);
            Engine.Run(0.06f);
            Press(KeyCode.Mouse0);
            Press(KeyCode.Mouse1);
        }

        [Fact]
        public void ABuiltNetHoldsLootTillTheSharkRaidsItAndBuiltThornsHurt()
        {
            Play(12);
            Place("Cell10", new Vector3(0, 1.2f, 1));
            Transform net = SaveLoadManager.Instance.SavingData.nets[0].Transform;
            // The first Pickable that is not an inventory slot is the loot already in the scene.
            Pickable loot = All<Pickable>().First(p => !p.isSlot);
            // Placed 6 to the side of the net, it drifts into it within 15 seconds.
            loot.transform.position = net.position + new Vector3(6, 0, 0);
            Engine.Run(15);
            Assert.True(loot.atNet);
            // Taken with Action from the floor's edge beside the net; a piece that drifts in again is held again.
            Vector3 eye = StartFloor.TransformPoint(new Vector3(0, 1.65f, 0.6f));
            Player.Instance.fpsController.transform.position = eye - new Vector3(0, 0.65f, 0);
            Player.Instance.fpsCamera.transform.rotation = Quaternion.LookRotation(loot.transform.position - eye);
            Give(15, 0, 0);
            Press(KeyCode.Mouse0);
            // CanTake hands the loot over. The planks in slot 0 rise above the 30 given, and
            // neither the loot nor the net holds anything afterwards.
            Player.Instance.armsAnimator.gameObject.SendMessage("CanTake");
            Engine.Frame();
            Assert.True(Slot(0).quantity[0] > 30);
            Assert.False(loot.atNet || net.GetComponentInChildren<ResourceNet>().gotProp);
            // The hand gets its item back before the loot is pushed toward the net again.
            Give(15, 12, 1);
            loot.transform.position = net.position + new Vector3(6, 0, 0);
            Engine.Run(15);
            Assert.True(loot.atNet);

            // netAttkProb at 100 with the shark placed on the net makes the raid happen. The
            // destroyed net then converts to false as a Unity object, and the loot it held is
            // freed.
            Shark.netAttkProb = 100;
            Shark.transform.position = net.Find("web/Net").position;
            Engine.Run(3);
            Assert.False(net);
            Assert.False(loot.atNet);

            Place("Cell9", new Vector3(1, 1.2f, 0));
            Transform thorns = SaveLoadManager.Instance.SavingData.spikes[0].Transform.Find("thorns");
            // The player is first moved clear of the spikes and health is read there. The drop
            // measured is then from the single frame on the thorns, about 0.1.
            Player.Instance.fpsController.transform.position = new Vector3(0, 2, -5);
            Engine.Frame();
            float health = Player.Instance.Stats.currentHealth;
            Player.Instance.fpsController.transform.position = thorns.position;
            Engine.Frame();
            Assert.InRange(Player.Instance.Stats.currentHealth, health - 0.11f, health - 0.09f);
        }

        [Fact]
        public void LootDriftingPastTheRaftsEdgeIsTakenFromIt()
        {
            StartGame();
            Click("Canvas/MainMenuWindow/Play");
            // The run leaves time for loot to drift up. The player then stands at z -0.5 facing
            // 180 degrees, pitched down 50, and after 1.3 seconds more the press takes item 1 into
            // slot 0.
            Engine.Run(38);
            Player.Instance.fpsController.transform.position = new Vector3(0, 2, -0.5f);
            Player.Instance.fpsCamera.transform.rotation = Quaternion.Euler(50, 180, 0);
            Engine.Run(1.3f);
            Press(KeyCode.Mouse0);
            Assert.Equal(1, Slot(0).propID[0]);
        }
    }
}
