/*
 * Plays out shark encounters, spear and thorn fights, and hunger and thirst in the running scene.
 * Tests set the shark's public tuning fields or place floors, nets and thorn colliders by hand.
 * They then advance engine time and check the shark's state, floor health, save data, the player's
 * stats and the HUD.
 */
using PROJECT.Scripts;
using UnityEngine;
using Xunit;
using static GameManager;

namespace Tests
{
    /// <summary>The shark, the spear, health and death, through the game's own scene.</summary>
    public class SharkTests : EngineTest
    {
        static Shark Shark => GameManager.Instance.shark;
        static CharacterStats Stats => Player.Instance.Stats;
        static Transform Me => Player.Instance.fpsController.transform;

        void Play()
        {
            StartGame();
            Click("Canvas/MainMenuWindow/Play");
        }

        static GameObject Floor(Vector3 position)
        {
            // The first save-manager prefab is instantiated and registered as a Floor buildable,
            // so it is counted in SavingData.floors.
            GameObject floor = Object.Instantiate(SaveLoadManager.Instance.prefabs[0]);
            floor.transform.position = position;
            SaveLoadManager.Instance.AddNewBuildable(Raft.Enums.ItemId.Floor, floor.transform);
            return floor;
        }

        static GameObject Piece(string name, Vector3 position, string tag = "Untagged", Transform parent = null)
        {
            var go = new GameObject(name, typeof(BoxCollider)) { tag = tag };
            go.transform.SetParent(parent, false);
            go.transform.position = position;
            return go;
        }

        [Fact]
        public void SharkHuntsASwimmerToDeathAndTheDeadWindowStartsAgain()
        {
            Play();
            // Placing the player at (0, 2, 8) makes the shark switch to SwimToPlayer within three
            // seconds and shows the warning.
            Me.position = new Vector3(0, 2, 8);
            Engine.Run(3);
            Assert.Equal(Shark.SharkState.SwimToPlayer, Shark.currentState);
            Assert.True(BaseUIManager.Instance.sharkAttackIndicator.activeSelf);
            Engine.Run(6);
            // Six more seconds leave health between 0.01 and 0.9, matched exactly by the health
            // bar; ten more end the game.
            Assert.InRange(Stats.currentHealth, 0.01f, 0.9f);
            Assert.Equal(Stats.currentHealth, BaseUIManager.Instance.CharacterStatsUI.healthBar.fillAmount);

            Engine.Run(10);
            Assert.Equal(GameState.Dead, GameManager.Instance.gameState);
            Assert.True(BaseUIManager.Instance.DeadWindow.IsOpenWindow());
            Assert.False(Me.gameObject.activeSelf);

            Click("Canvas/DeadWindow/Respawn");
            Assert.Equal(GameState.InGame, GameManager.Instance.gameState);
            Assert.Equal(1, Stats.currentHealth);
            Assert.True(Player.Instance.fpsController.onRaft);

            // Health set to 0 brings the dead window back after a frame. NewGame then refills the
            // emptied slot 15 with item 11.
            Stats.currentHealth = 0;
            Engine.Frame();
            Player.Instance.inventory.inventory[15].propID[0] = 0;
            Click("Canvas/DeadWindow/NewGame");
            Assert.Equal(GameState.InGame, GameManager.Instance.gameState);
            Assert.Equal(1, Stats.currentHealth);
            Assert.Equal(11, Player.Instance.inventory.inventory[15].propID[0]);
        }

        [Fact]
        public void SharkBitesTheRaftAtAnAttackPointUntilTheFloorGoes()
        {
            StartGame();
            GameObject floor = Floor(new Vector3(12, 1, 0));
            GameObject wall = Piece("Wall(Clone)", new Vector3(13.2f, 1.5f, 0), parent: floor.transform);
            // attackChance 149 is copied into attackChanceTarget once play begins and reset to 0
            // when Escape returns to the menu, so play is started again.
            Shark.attackChance = 149;
            Click("Canvas/MainMenuWindow/Play");
            Shark.transform.position = new Vector3(45, -0.13f, 0);
            Engine.Frame();
            Assert.Equal(149, Shark.attackChanceTarget);
            Press(KeyCode.Escape);
            Assert.Equal(0, Shark.attackChanceTarget);
            Click("Canvas/MainMenuWindow/Play");

            Engine.Run(20);
            Assert.True(Shark.raftAttack);
            Assert.Same(floor.transform, Shark.attackPoint.root);
            Assert.True(floor.GetComponent<Floor>().attacked);
            Assert.True(floor.GetComponent<Floor>().health < 100);
            // Biting marks the floor attacked, lowers its health below 100 and destroys the wall
            // built on it.
            Assert.False(wall);

            Engine.Run(20);
            // Twenty more seconds destroy the floor, end the attack and hide the warning, leaving
            // one floor in the save data.
            Assert.False(floor);
            Assert.False(Shark.raftAttack);
            Assert.Single(SaveLoadManager.Instance.SavingData.floors);
            Assert.False(BaseUIManager.Instance.sharkAttackIndicator.activeSelf);
        }

        [Fact]
        public void ARaftAttackEndsWhenOneFloorIsLeft()
        {
            StartGame();
            GameObject second = Floor(new Vector3(2, 1, 0));
            Shark.attackChance = 149;
            Click("Canvas/MainMenuWindow/Play");
            Engine.Run(15);
            Floor bitten = Shark.attackPoint.root.GetComponent<Floor>();
            Assert.True(bitten.attacked);

            // As a bite on the shark's way takes the other floor
            SaveLoadManager.Instance.RemoveBuildable(bitten.gameObject == second ? SaveLoadManager.Instance.SavingData.floors[0].Transform.gameObject : second);
            Engine.Run(30);
            // With one floor left, the attack ends without finishing off the bitten floor.
            Assert.False(Shark.raftAttack);
            Assert.True(bitten);
            Assert.Single(SaveLoadManager.Instance.SavingData.floors);
        }

        [Fact]
        public void AfterARaftAttackTheSharkSwimsAtItsDepthAndBitesASwimmer()
        {
            StartGame();
            Floor(new Vector3(2, 1, 0));
            Shark.attackChance = 149;
            Click("Canvas/MainMenuWindow/Play");
            Engine.Run(15);
            Transform bitten = Shark.attackPoint.root;
            Assert.True(bitten.GetComponent<Floor>().attacked);
            // The player stands 1.5 above the floor that is not bitten, so stays on the raft
            // throughout.
            Me.position = SaveLoadManager.Instance.SavingData.floors.Find(f => f.Transform != bitten).Transform.position + Vector3.up * 1.5f;
            Vector3 heading = Shark.transform.forward;
            for (int i = 0; i < 5; i++)
            {
                Engine.Run(1);
                // For five seconds the shark holds within 0.3 of the attack point and turns no
                // more than 10 degrees, so the nearby player does not pull it away.
                Assert.InRange(Vector3.Distance(Shark.transform.position, Shark.attackPoint.position), 0, 0.3f);
                Assert.InRange(Vector3.Angle(Shark.transform.forward, heading), 0, 10f);
                Assert.True(Player.Instance.fpsController.onRaft);
            }
            Engine.Run(20);

            Assert.False(Shark.raftAttack);
            Assert.False(bitten);
            Assert.True(Player.Instance.fpsController.onRaft);
            // Back at (0, 2, 8), within nine seconds the shark is between y -1 and 0.5 and health
            // is below 1.
            Me.position = new Vector3(0, 2, 8);
            Engine.Run(9);
            Assert.InRange(Shark.transform.position.y, -1f, 0.5f);
            Assert.True(Stats.currentHealth < 1);
        }

        [Fact]
        public void SpearHitsDriveTheSharkOffAndWearTheSpear()
        {
            Play();
            Pickable slot = Player.Instance.inventory.inventory[15];
            slot.propID[0] = 19;
            slot.propCond[0] = 100;
            Engine.Frame();
            // Item 19 in slot 15 at condition 100 brings up the attack button, and holding the
            // left button sets the arms animator's Attack flag.
            Assert.True(BaseUIManager.Instance.buttonAttack.activeSelf);
            Input.SetKey(KeyCode.Mouse0, true);
            Engine.Frame();
            Assert.True(Player.Instance.armsAnimator.anim.GetBool("Attack"));
            Input.SetKey(KeyCode.Mouse0, false);

            Player.Instance.fpsCamera.transform.localEulerAngles = new Vector3(45, 0, 0);
            // With hitsToHurt at 1, the shark is reset in front of a 45 degree downward look each
            // time. The first Attack message leaves hit false; the second sets it.
            Shark.hitsToHurt = 1;
            for (int i = 0; i < 2; i++)
            {
                Shark.transform.position = new Vector3(0, -0.13f, 2);
                Shark.transform.rotation = Quaternion.identity;
                Player.Instance.armsAnimator.gameObject.SendMessage("Attack");
                Assert.Equal(i == 1, Shark.hit);
            }
            // The two swings take the spear from 100 to 90.
            Assert.Equal(90, slot.propCond[0]);
            Engine.Run(1);
            // A second later the shark's z is within 0.5 of 0, two units from where it was hit.
            Assert.InRange(Shark.transform.position.z, -0.5f, 0.5f);
        }

        [Fact]
        public void ThornsHurtTheSharkInARaftAttackAndThePlayer()
        {
            Play();
            Transform point = GameObject.FindGameObjectWithTag("SharkAttackPoint").transform;
            Shark.raftAttack = true;
            Shark.attackPoint = point;
            GameObject spikes = Piece("Spikes", point.position);
            GameObject thorns = Piece("thorns", point.position, parent: spikes.transform);
            thorns.AddComponent<Thorns>();
            thorns.GetComponent<BoxCollider>().isTrigger = true;
            Shark.transform.position = point.position;
            Engine.Frame();
            // Touching the thorns sets the shark's spikes flag. The Spikes message then hurts it,
            // ends the raft attack and destroys the whole Spikes object, the thorns' parent.
            Assert.True(Shark.spikes);
            Shark.gameObject.SendMessage("Spikes");
            Engine.Frame();
            Assert.True(Shark.hit);
            Assert.False(Shark.raftAttack);
            Assert.False(spikes);

            GameObject playerThorns = Piece("thorns", new Vector3(0, 2, 5));
            playerThorns.AddComponent<Thorns>();
            playerThorns.GetComponent<BoxCollider>().isTrigger = true;
            Me.position = new Vector3(0, 2, 5);
            Engine.Frame();
            // Thorns at the player's position bring health to 0.9 in one frame.
            Assert.Equal(0.9f, Stats.currentHealth, 3);
        }

        [Fact]
        public void SharkRaidsANetAndEatsDriftingLoot()
        {
            Play();
            GameObject net = Piece("ResourceNet(Clone)", new Vector3(30, 0, 30));
            GameObject web = Piece("web", net.transform.position, parent: net.transform);
            web.AddComponent<ResourceNet>();
            Piece("Net", net.transform.position, "Net", web.transform);
            Pickable loot = Piece("Loot", new Vector3(-30, 0, 30), "Pickable").AddComponent<Pickable>();
            loot.isSlot = true;
            // A net attack probability of 100 makes the shark wreck the net within two frames and
            // then reset the probability to 0.
            Shark.netAttkProb = 100;

            Shark.transform.position = net.transform.position;
            Engine.Frame();
            Engine.Frame();
            Assert.False(net);
            Assert.Equal(0, Shark.netAttkProb);
            Shark.transform.position = loot.transform.position;
            Engine.Frame();
            Assert.True(loot.shark);
        }

        [Fact]
        public void FoodAndWaterFallHealthFollowsThemOnTheHud()
        {
            Play();
            Engine.Run(4);
            CharacterStatsUI hud = BaseUIManager.Instance.CharacterStatsUI;
            // Four seconds lower food to about 0.98 and water to about 0.95, water falling faster;
            // both bars match the values exactly.
            Assert.InRange(Stats.currentFood, 0.975f, 0.985f);
            Assert.InRange(Stats.currentWater, 0.945f, 0.955f);
            Assert.Equal(Stats.currentFood, hud.foodBar.fillAmount);
            Assert.Equal(Stats.currentWater, hud.waterBar.fillAmount);

            Stats.currentFood = 0;
            Stats.currentWater = 0;
            Engine.Run(1);
            // With food and water at 0, health falls to about 0.98 within a second and the hurt
            // overlay shows. Refilling both makes health rise and hides the overlay.
            Assert.InRange(Stats.currentHealth, 0.975f, 0.985f);
            Assert.Equal(Stats.currentHealth, hud.healthBar.fillAmount);
            Assert.True(BaseUIManager.Instance.DamageIndicator.hurtOverlay.activeSelf);
            float starved = Stats.currentHealth;

            Stats.currentFood = 1;
            Stats.currentWater = 1;
            Engine.Run(1);
            Assert.True(Stats.currentHealth > starved);
            Assert.False(BaseUIManager.Instance.DamageIndicator.hurtOverlay.activeSelf);
        }
    }
}
