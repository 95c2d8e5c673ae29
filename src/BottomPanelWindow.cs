/*
 * Drives the bottom hotbar, which has three toggle-based layouts: in-game, inventory and chest.
 * ChangeState records the layout, clears every toggle and shows at most one panel. NextSlot,
 * PrevSlot and SelectSlot then resolve the cell array for that layout and turn a single toggle on,
 * with next and previous wrapping at both ends.
 */
using CyneVik.Utils;
using Newtonsoft.Json.Utilities;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BottomPanelWindow : WindowPopup
{
    public enum BottomType
    {
        None,
        InGame,
        Inventory,
        Chest
    }
    public GameObject FastInventoryPanel_ingame;
    public GameObject FastInventoryPanel_in_inventory;
    public GameObject FastInventoryPanel_in_chest;
    [Space]
    public ToggleGroup gameToggleGroup;
    public Toggle[] gameHotbarCells;
    [Space] 
    public ToggleGroup inventoryToggleGroup;
    public Toggle[] inventoryHotbarCells;
    [Space]
    public ToggleGroup chestToggleGroup;
    public Toggle[] chestHotbarCells;

    /// <summary>
    /// Holds only the index worked out in each slot call; NextSlot and PrevSlot recompute it from
    /// the toggles every time.
    /// </summary>
    private int selectedCell = 0;

    private Toggle[] targetCells;
    private BottomType currentType = BottomType.None;
    
    public void ChangeState(BottomType bottomType)
    {
        // Passing false clears the toggles without firing their change callbacks.
        gameToggleGroup.SetAllTogglesOff(false);
        inventoryToggleGroup.SetAllTogglesOff(false);
        chestToggleGroup.SetAllTogglesOff(false);
        
        currentType = bottomType;
        switch (currentType)
        {
            case BottomType.None:
                FastInventoryPanel_ingame.SetActive(false);
                FastInventoryPanel_in_inventory.SetActive(false);
                FastInventoryPanel_in_chest.SetActive(false);
                break;
            case BottomType.InGame:
                FastInventoryPanel_ingame.SetActive(true);
                FastInventoryPanel_in_inventory.SetActive(false);
                FastInventoryPanel_in_chest.SetActive(false);
                break;
            case BottomType.Inventory:
                FastInventoryPanel_ingame.SetActive(false);
                FastInventoryPanel_in_inventory.SetActive(true);
                FastInventoryPanel_in_chest.SetActive(false);
                break;
            case BottomType.Chest:
                FastInventoryPanel_ingame.SetActive(false);
                FastInventoryPanel_in_inventory.SetActive(false);
                FastInventoryPanel_in_chest.SetActive(true);
                break;
        }
    }

    public void NextSlot()
    {
        SimpleSingleton<AudioManager>.Instance.PlaySound(SimpleSingleton<AudioManager>.Instance.chahgeItemHandClip);
        UpdateTargetCells();
        // The current index comes from the toggles, not from selectedCell, so selections made
        // elsewhere are respected. With no toggle on it counts as 0, so NextSlot lands on cell 1;
        // with 5 cells and cell 4 on, it wraps to 0.
        selectedCell = GetActiveToggle(targetCells);
        selectedCell++;
        if (selectedCell >= targetCells.Length)
        {
            selectedCell = 0;
        }

        targetCells[selectedCell].isOn = true;
    }

    public void PrevSlot()
    {
        SimpleSingleton<AudioManager>.Instance.PlaySound(SimpleSingleton<AudioManager>.Instance.chahgeItemHandClip);
        UpdateTargetCells();
        selectedCell = GetActiveToggle(targetCells);
        // With no toggle on, PrevSlot moves from 0 to the last cell.
        selectedCell--;
        if (selectedCell < 0)
        {
            selectedCell = targetCells.Length - 1;
        }

        targetCells[selectedCell].isOn = true;
    }

    private int GetActiveToggle(Toggle[] toggles)
    {
        int idx = toggles.IndexOf(toggle => toggle.isOn);
        if (idx == -1) return 0;
        return idx;
    }

    public void SelectSlot(int indexSlot)
    {
        UpdateTargetCells();
        
        // An out-of-range index is ignored, without changing the selection or playing a sound.
        if (indexSlot >= targetCells.Length || indexSlot < 0)
        {
            return;
        }
        
        selectedCell = indexSlot;
        targetCells[selectedCell].isOn = true;
    }

    private void UpdateTargetCells()
    {
        switch (currentType)
        {
            // None and InGame both fall through to the in-game cells.
            case BottomType.Inventory: targetCells = inventoryHotbarCells; break;
            case BottomType.Chest: targetCells = chestHotbarCells; break;
            default: targetCells = gameHotbarCells; break;
        }
    }

    public override void OnPressEscape() 
    {

    }
}
