using UI.InGame;
using UnityEngine;

/// <summary>
/// The in-game HUD; it holds the tutorial's quest line.
/// </summary>
public class InGameWindow : WindowPopup
{
    public QuestInfoWindow questInfoWindow;

    public override void OnPressEscape()
    {
        
    }
}
