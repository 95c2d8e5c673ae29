using System;
using UnityEngine;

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

    public override void OnPressEscape()
    {
        
    }
}
