using UnityEngine;

/// <summary>
/// The death screen; the Escape key is ignored.
/// </summary>
public class DeadWindow : WindowPopup
{
    public override void OnPressEscape()
    {
        
    }
}
