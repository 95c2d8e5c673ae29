using PROJECT.Scripts;
using UnityEngine;

/// <summary>
/// The death screen: respawn on the raft or start a new game; the Escape key is ignored.
/// </summary>
public class DeadWindow : WindowPopup
{
    /// <summary>
    /// Back on the raft's first floor with full health, food and water; the inventory and level stay.
    /// </summary>
    public void Button_Respawn()
    {
        AudioManager.Instance.PlayUIClick();
        CloseWindow();
        CharacterStats stats = Player.Instance.Stats;
        stats.currentHealth = 1;
        stats.currentFood = 1;
        stats.currentWater = 1;
        stats.UpdateUi();
        Player.Instance.fpsController.transform.position = SaveLoadManager.Instance.SavingData.floors[0].position + Vector3.up;
        PlayAgain();
    }

    /// <summary>
    /// The saved game is replaced by a new one, as the main menu's new game does.
    /// </summary>
    public void Button_NewGame()
    {
        AudioManager.Instance.PlayUIClick();
        CloseWindow();
        SaveLoadManager.Instance.NewGame();
        PlayAgain();
    }

    private void PlayAgain()
    {
        if (Player.Instance.hook)
        {
            Player.Instance.hook.ResetHook();
        }
        GameManager.Instance.Play();
    }

    public override void OnPressEscape()
    {
        
    }
}
