/*
 * A chest popup that loads the chest's cells through a ChestCells component on the same object,
 * and switches the bottom panel to its chest layout instead of hiding it. Closing plays a click,
 * clears the toggles, hides the black screen and returns both the panel and the game state to
 * InGame.
 */
using CyneVik.Utils;
using UnityEngine.UI;

public class ChestInventoryWindow : WindowPopup
{
    public ToggleGroup ToggleGroup;

    public override void OpenWindow()
    {
        base.OpenWindow();
        GetComponent<ChestCells>().OpenChest();
        SimpleSingleton<BaseUIManager>.Instance.BlackScreenWindow.OpenWindow();
        SimpleSingleton<BaseUIManager>.Instance.BottomPanelWindow.ChangeState(BottomPanelWindow.BottomType.Chest);
    }

    public override void CloseWindow()
    {
        base.CloseWindow();
        SimpleSingleton<AudioManager>.Instance.PlaySound(SimpleSingleton<AudioManager>.Instance.clickUIClip);
        ToggleGroup.SetAllTogglesOff(true);
        SimpleSingleton<BaseUIManager>.Instance.BlackScreenWindow.CloseWindow();
        SimpleSingleton<BaseUIManager>.Instance.BottomPanelWindow.ChangeState(BottomPanelWindow.BottomType.InGame);
        SimpleSingleton<GameManager>.Instance.gameState = GameManager.GameState.InGame;
    }

    public override void OnPressEscape()
    {
        
    }
}
