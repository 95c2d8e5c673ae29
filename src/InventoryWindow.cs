using CyneVik.Utils;
using UnityEngine.UI;

/// <summary>
/// Keeps the hotbar visible but switches it to the inventory row, and returns it to the in-game row
/// and the game to InGame on close.
/// </summary>
public class InventoryWindow : WindowPopup
{
    public ToggleGroup ToggleGroup;

    public override void OpenWindow()
    {
        base.OpenWindow();
        SimpleSingleton<BaseUIManager>.Instance.BlackScreenWindow.OpenWindow();
        SimpleSingleton<BaseUIManager>.Instance.BottomPanelWindow.ChangeState(BottomPanelWindow.BottomType.Inventory);
    }

    public override void CloseWindow()
    {
        base.CloseWindow();
        SimpleSingleton<AudioManager>.Instance.PlaySound(SimpleSingleton<AudioManager>.Instance.clickUIClip);
        ToggleGroup.SetAllTogglesOff(true);
        SimpleSingleton<BaseUIManager>.Instance.BlackScreenWindow.CloseWindow();
        SimpleSingleton<BaseUIManager>.Instance.BottomPanelWindow.ChangeState(BottomPanelWindow.BottomType.InGame);
        SimpleSingleton<ItemInfo_Manager>.Instance.SetAllVisibleItemInfoPanel(ItemInfo_Manager.ItemInfoPanelType.Inventory, false);
        SimpleSingleton<GameManager>.Instance.gameState = GameManager.GameState.InGame;
    }

    public override void OnPressEscape()
    {
        
    }
}
