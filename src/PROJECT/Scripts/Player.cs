using CyneVik.Utils;
using UnityEngine;
using UnityStandardAssets.Characters.FirstPerson;

namespace PROJECT.Scripts
{
    /// <summary>
    /// The player's parts, as the scene links them, and what the scripts ask of the player as a whole.
    /// </summary>
    public class Player : SimpleSingleton<Player>
    {
        public CharacterStats Stats;
        public Interactions Interactions;
        public FirstPersonController fpsController;
        public Camera fpsCamera;
        public ArmsAnimator armsAnimator;
        public Inventory inventory;

        [Header("Hook and fishing")]
        public Hook hook;
        public FishingRod fishingRod;
        public Cork cork;
        public FishingZone fishingZone;
        public FishCatchZone fishCatchZone;

        [Header("Inventory cells")]
        public MyId[] inventoryCells;

        /// <summary>
        /// Health is never clamped, so anything at or below 0 is dead.
        /// </summary>
        public bool IsDead()
        {
            return Stats.currentHealth <= 0;
        }

        /// <summary>
        /// Death at zero health, in play: the hook comes back and the controller stops (Hook.Death), the
        /// in-game HUD gives way to the dead window.
        /// </summary>
        private void Update()
        {
            if (GameManager.Instance.gameState != GameManager.GameState.InGame || !IsDead())
            {
                return;
            }
            if (hook)
            {
                hook.Death();
            }
            fpsController.gameObject.SetActive(false);
            BaseUIManager.Instance.InGameWindow.CloseWindow();
            GameManager.Instance.ChangeState(GameManager.GameState.Dead);
        }

        /// <summary>
        /// A fresh start: full health, food and water, no experience, level 1.
        /// </summary>
        public void ResetPlayerStats()
        {
            Stats.ResetStats();
        }

        /// <summary>
        /// Crafting.Craft changes the slots only; the cells are redrawn and the slots saved here.
        /// </summary>
        public void OnCraftComplete()
        {
            foreach (MyId cell in inventoryCells)
            {
                cell.SetID_in_that_cell();
            }
            SaveLoadManager.Instance.UpdateSlots();
        }
    }
}
