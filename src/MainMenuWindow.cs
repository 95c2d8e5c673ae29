using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The main menu; ChangeStateWindow tells listeners when it really opens (true) or closes (false).
/// </summary>
public class MainMenuWindow : WindowPopup
{
    public static event Action<bool> ChangeStateWindow;

    public override void OpenWindow()
    {
        if (isOpen == false)
        {
            base.OpenWindow();
            ChangeStateWindow?.Invoke(true);
        }
    }

    public override void CloseWindow()
    {
        if (isOpen == true)
        {
            base.CloseWindow();
            ChangeStateWindow?.Invoke(false);
        }
    }

    public override void CloseWindow(Action actionBeforeClose)
    {
        if (isOpen == true)
        {
            base.CloseWindow(actionBeforeClose);
            ChangeStateWindow?.Invoke(false);
        }
    }

    public void Button_Play()
    {
        AudioManager.Instance.PlayUIClick();
        // A creative world without a save starts as New Game sets it up: the hammer and the axe.
        if (GameManager.Instance.IsCreativeMode && !SaveLoadManager.Instance.HasSaves)
            SaveLoadManager.Instance.NewGame();
        // A survival world without a save is new: the tutorial is offered.
        bool isNew = !GameManager.Instance.IsCreativeMode && !SaveLoadManager.Instance.HasSaves;
        GameManager.Instance.Play();
        if (isNew)
            TutorialManager.Instance.tutorialWindows[0].OpenWindow();
    }

    public void Button_NewGame()
    {
        AudioManager.Instance.PlayUIClick();
        GameManager.Instance.ChangeState(GameManager.GameState.AcceptNewGame);
    }

    public void Button_Settings()
    {
        AudioManager.Instance.PlayUIClick();
        BaseUIManager.Instance.SettingsWindow.OpenWindow();
    }

    public void Button_Survival()
    {
        ChooseMode(false);
    }

    /// <summary>
    /// Creative stays locked, with its notice, until the player has unlocked it.
    /// </summary>
    public void Button_Creative()
    {
        if (!GameManager.Instance.IsCreativeModeUnlocked())
        {
            AudioManager.Instance.PlayUIClick();
            BaseUIManager.Instance.CreativeModeLockWindow.OpenWindow();
            return;
        }
        ChooseMode(true);
    }

    /// <summary>
    /// The modes keep separate saves, read when the scene starts, so the other mode starts the scene
    /// again; the GameModeSwitcher carries the choice across.
    /// </summary>
    private void ChooseMode(bool creative)
    {
        AudioManager.Instance.PlayUIClick();
        if (GameManager.Instance.IsCreativeMode != creative)
        {
            FindObjectOfType<GameModeSwitcher>().switchMode = creative;
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }
    }

    public override void OnPressEscape()
    {
        
    }
}
