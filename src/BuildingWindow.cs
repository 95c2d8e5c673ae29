/*
 * A building popup. Opening it shows the black screen and hides the bottom panel. Closing it plays
 * a click, clears its toggles, restores the in-game bottom panel, hides the building info panels
 * and returns the game state to InGame. Button_CloseWindow does the same and then activates the
 * building plan object.
 */
using CyneVik.Utils;
using UnityEngine;
using UnityEngine.UI;

public class BuildingWindow : WindowPopup
{
    public ToggleGroup ToggleGroup;
    
    public override void OpenWindow()
    {
        base.OpenWindow();
        SimpleSingleton<BaseUIManager>.Instance.BlackScreenWindow.OpenWindow();
        SimpleSingleton<BaseUIManager>.Instance.BottomPanelWindow.CloseWindow();
    }

    public override void CloseWindow()
    {
        base.CloseWindow();
        SimpleSingleton<AudioManager>.Instance.PlaySound(SimpleSingleton<AudioManager>.Instance.clickUIClip);
        ToggleGroup.SetAllTogglesOff(true);
        SimpleSingleton<BaseUIManager>.Instance.BlackScreenWindow.CloseWindow();
        // The layout is set to InGame before the panel is reopened.
        SimpleSingleton<BaseUIManager>.Instance.BottomPanelWindow.ChangeState(BottomPanelWindow.BottomType.InGame);
        SimpleSingleton<BaseUIManager>.Instance.BottomPanelWindow.OpenWindow();
        SimpleSingleton<ItemInfo_Manager>.Instance.SetAllVisibleItemInfoPanel(ItemInfo_Manager.ItemInfoPanelType.Building, false);
        SimpleSingleton<GameManager>.Instance.gameState = GameManager.GameState.InGame;
    }

    public void Button_CloseWindow()
    {
        CloseWindow();
        SimpleSingleton<BaseUIManager>.Instance.buildingPlan.SetActive(true);
    }

    public override void OnPressEscape()
    {
        
    }
}
