using UnityEngine;

/// <summary>
/// Asks before a new game replaces the saved one; the Escape key is ignored.
/// </summary>
public class NewGameAcceptWindow : WindowPopup
{
    /// <summary>
    /// Yes: the saved game is replaced by a new one, which starts at once (survival offers the tutorial).
    /// </summary>
    public void Button_Yes()
    {
        AudioManager.Instance.PlayUIClick();
        CloseWindow();
        SaveLoadManager.Instance.NewGame();
        GameManager.Instance.Play();
        // A new survival game offers the tutorial.
        if (!GameManager.Instance.IsCreativeMode)
            TutorialManager.Instance.tutorialWindows[0].OpenWindow();
    }

    /// <summary>
    /// No: back to the main menu, the saved game kept.
    /// </summary>
    public void Button_No()
    {
        AudioManager.Instance.PlayUIClick();
        CloseWindow();
        GameManager.Instance.ChangeState(GameManager.GameState.MainMenu);
    }

    public override void OnPressEscape()
    {
    }
}
