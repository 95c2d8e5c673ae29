/*
 * A crafting popup that hides the bottom panel behind the black screen while it is open. Closing
 * clears its toggles, plays a click, restores the in-game bottom panel, sets the game state to
 * InGame, hides the crafting info panels and clears the top messaging controller's messages.
 */
using CyneVik.Utils;
using UnityEngine.UI;

public class CraftingWindow : WindowPopup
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
        ToggleGroup.SetAllTogglesOff(true);
        SimpleSingleton<AudioManager>.Instance.PlaySound(SimpleSingleton<AudioManager>.Instance.clickUIClip);
        SimpleSingleton<BaseUIManager>.Instance.BottomPanelWindow.ChangeState(BottomPanelWindow.BottomType.InGame);
        SimpleSingleton<BaseUIManager>.Instance.BottomPanelWindow.OpenWindow();
        SimpleSingleton<BaseUIManager>.Instance.BlackScreenWindow.CloseWindow();
        SimpleSingleton<GameManager>.Instance.gameState = GameManager.GameState.InGame;
        SimpleSingleton<ItemInfo_Manager>.Instance.SetAllVisibleItemInfoPanel(ItemInfo_Manager.ItemInfoPanelType.Crafting, false);
        TopMessagingInfoController.Instance.ClearAllMessages();
    }

    public override void OnPressEscape()
    {
        
    }
}
