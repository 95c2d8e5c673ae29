using UnityEngine;

/// <summary>
/// Asks before a new game replaces the saved one; the Escape key is ignored.
/// </summary>
public class NewGameAcceptWindow : WindowPopup
{
    public override void OnPressEscape()
    {
        
    }
}
