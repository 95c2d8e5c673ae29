/*
 * Drives salvage and fishing in the running scene through simulated input and engine time. Each
 * test starts the game, presses Play, then holds keys or sends animation-event messages. Every
 * wait length is part of the scenario, so shortening one can leave the hook, net or rod a phase
 * behind when the next assertion runs.
 */
using System.Linq;
using PROJECT.Scripts;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Tests
{
    /// <summary>Salvage and fishing through the game's own scene: the hook, floating loot, nets and the rod.</summary>
    public class SalvageTests : EngineTest
    {
        static Player P => Player.Instance;
        static Pickable[] Slots => P.inventory.inventory;
        /// <summary>
        /// Inventory cells are Pickables marked isSlot, so this skips them to reach a floating
        /// piece; First throws if there is none.
        /// </summary>
        static Pickable FirstLoot => All<Pickable>().First(p => !p.isSlot);

        void Play()
        {
            StartGame();
            EventSystem.Click(GameObject.Find("Canvas/MainMenuWindow/Play"));
            Engine.Frame();
        }

        /// <summary>
        /// Releases the key after the simulated time, then runs one more frame so the release is
        /// seen before the next step.
        /// </summary>
        static void Hold(KeyCode key, float seconds)
        {
            Input.SetKey(key, true);
            Engine.Run(seconds);
            Input.SetKey(key, false);
            Engine.Frame();
        }

        [Fact]
        public void HookCatchesLootReelsItToTheRaftAndWears()
        {
            Play();
            Pickable loot = FirstLoot;
            Press(KeyCode.Mouse0);
            Engine.Run(0.5f);
            Assert.True(P.hook.inHand);

            // The wait lets loot drift close. After a one-second charge and 1.5 seconds of flight,
            // the hook must float at water height.
            Engine.Run(17);
            Hold(KeyCode.Mouse0, 1);
            Engine.Run(1.5f);
            Assert.False(P.hook.inHand);
            Assert.InRange(P.hook.transform.position.y, 0.65f, 0.95f);

            Engine.Run(2);
            // Reeling for three seconds lands the loot on the raft and returns the hook to hand;
            // slot 15 then reads condition 95.
            Hold(KeyCode.Mouse0, 3);
            Assert.True(loot.onRaft);
            Assert.True(P.hook.inHand);
            Assert.Equal(95, Slots[15].propCond[0]);

            Hold(KeyCode.W, 0.2f);
            // A step forward and a 60 degree downward look aim at the landed loot, so the press
            // takes it into the first slot.
            P.fpsCamera.transform.localEulerAngles = new Vector3(60, 0, 0);
            Press(KeyCode.Mouse0);
            Assert.Equal(1, Slots[0].propID[0]);
            // Sent as the arms animation would send it. Only then does the taken loot return to
            // the sea ahead, at x 75 or more, still tagged Pickable.
            P.armsAnimator.gameObject.SendMessage("CanTake");
            Engine.Frame();
            Assert.True(loot.transform.position.x >= 75);
            Assert.Equal("Pickable", loot.tag);
        }

        [Fact]
        public void LootDriftsAndComesBackAheadWhenLeftBehindOrEaten()
        {
            Play();
            Pickable loot = FirstLoot;
            float x = loot.transform.position.x;
            Engine.Run(2);
            // Loot drifts toward negative x at about half a unit a second, so two seconds move it
            // 0.9 to 1.1 units.
            Assert.InRange(loot.transform.position.x, x - 1.1f, x - 0.9f);
            Assert.InRange(loot.transform.position.y, 0.6f, 1.4f);

            // Far behind the raft, the piece is recycled in the same frame to x 75 to 150 with a
            // fresh quantity of 5 to 8.
            loot.transform.position = new Vector3(-60, 1, 0);
            Engine.Frame();
            Assert.InRange(loot.transform.position.x, 75, 150);
            Assert.InRange(loot.quantity[0], 5, 8);

            loot.transform.position = new Vector3(5, 1, 20);
            loot.shark = true;
            Engine.Frame();
            Assert.InRange(loot.transform.position.x, 75, 150);
        }

        [Fact]
        public void NetKeepsLootUntilItIsTaken()
        {
            Play();
            Pickable loot = FirstLoot;
            // What the net piece carries: ResourceNet(Clone) / web (ResourceNet) / Net (trigger, tag "Net").
            var root = new GameObject("ResourceNet(Clone)").transform;
            // The net sits four units downstream of the loot, so drifting carries the loot into
            // its thin trigger within the ten-second run.
            root.position = loot.transform.position - new Vector3(4, 0, 0);
            var web = Add<ResourceNet>("web", root);
            var net = Add<BoxCollider>("Net", web.transform);
            net.isTrigger = true;
            net.size = new Vector3(0.2f, 1, 0.2f);
            net.tag = "Net";

            Engine.Run(10);
            Assert.True(loot.atNet && web.gotProp && web.propScript == loot);
            Vector3 held = loot.transform.position;
            Engine.Run(10);
            Assert.InRange((loot.transform.position - held).x, -0.1f, 0.1f);
            // A piece that bumps the held one (beside the net's thin trigger) is pushed under and comes up again slowly.
            Pickable other = All<Pickable>().First(p => !p.isSlot && p != loot);
            other.transform.position = loot.transform.position + new Vector3(0, 0, 0.9f);
            Engine.Run(5);
            Assert.InRange(other.transform.position.y, -0.5f, 0.6f);

            // Setting taking and sending CanTake, as the pick-up animation would, empties the net
            // and recycles the loot ahead.
            loot.taking = true;
            P.armsAnimator.gameObject.SendMessage("CanTake");
            Engine.Frame();
            Assert.False(web.gotProp);
            Assert.True(loot.transform.position.x >= 75);

            // Held again, its net chopped away, then taken: it is free of the net.
            loot.transform.position = root.position + new Vector3(4, 0, 0);
            Engine.Run(10);
            Assert.True(loot.atNet);
            Object.DestroyImmediate(root.gameObject);
            loot.taking = true;
            P.armsAnimator.gameObject.SendMessage("CanTake");
            Engine.Frame();
            Assert.False(loot.atNet);
        }

        [Fact]
        public void RodCastsAwayFromTheRaftFightsAFishAndLandsIt()
        {
            Play();
            // Item 34 is put into slot 16 at condition 100 before the in-game row's Cell1 is
            // clicked.
            Slots[16].propID[0] = 34;
            Slots[16].propCond[0] = 100;
            Slots[16].quantity[0] = 1;
            Slots[16].maxStack[0] = 1;
            EventSystem.Click(GameObject.Find("Canvas/InGameWindow/BottomPanelWindow/InGameRow/Cell1"));
            Cork cork = P.cork;

            P.fpsCamera.transform.localEulerAngles = new Vector3(50, 0, 0);
            Engine.Run(0.5f);
            Press(KeyCode.Mouse0);
            Engine.Run(2);
            Assert.False(cork.isFreeFromRod);

            P.fpsCamera.transform.localEulerAngles = Vector3.zero;
            Engine.Run(0.5f);
            Press(KeyCode.Mouse0);
            Engine.Run(2);
            Assert.True(cork.onWater && P.fishingRod.fishing);
            Press(KeyCode.Mouse1);
            Assert.False(cork.onWater || P.fishingRod.fishing);
            Assert.Equal(P.fishingRod.corkParent, cork.transform.parent);

            Engine.Run(0.5f);
            Press(KeyCode.Mouse0);
            Engine.Run(2);
            // Each wait is capped at 1000 frames, so a bite that never comes fails the assertion
            // instead of hanging.
            for (int i = 0; i < 1000 && !cork.gotFish; i++) Engine.Frame();
            // A strike left alone ends, and the fish bites again after the next wait.
            for (int i = 0; i < 1000 && cork.gotFish; i++) Engine.Frame();
            for (int i = 0; i < 1000 && !cork.gotFish; i++) Engine.Frame();
            Assert.True(cork.gotFish);
            Input.SetAxis("Mouse X", 0.1f);
            Engine.Frame();
            Assert.True(cork.angryFish);
            for (int i = 0; i < 1000 && !BaseUIManager.Instance.fishingFinish.activeSelf; i++)
            {
                // Steers against the cork and half the rod offset, clamped to 0.2 per frame. With
                // corkX 0.3 and rodX 0.2 the input is -0.4, clamped to -0.2.
                Input.SetAxis("Mouse X", Mathf.Clamp(-cork.corkX - 0.5f * cork.rodX, -0.2f, 0.2f));
                Engine.Frame();
            }
            Press(KeyCode.Mouse0);
            Assert.Equal((int) Raft.Enums.ItemId.RawFish, Slots[0].propID[0]);
            // The landed fish goes to the first slot, and the rod drops from 100 to 95.
            Assert.Equal(95, Slots[16].propCond[0]);
        }
    }
}
