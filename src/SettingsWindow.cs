using UnityEngine;

/// <summary>
/// The settings panel over the main menu; GameManager closes it on Cancel.
/// </summary>
public class SettingsWindow : WindowPopup
{
    public override void OnPressEscape()
    {
        
    }
}
