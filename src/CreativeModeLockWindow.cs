/*
 * A notice popup whose OK button plays a click and closes it; OnPressEscape does nothing.
 */
using CyneVik.Utils;
using UnityEngine;

public class CreativeModeLockWindow : WindowPopup
{
    public void Button_Ok()
    {
        SimpleSingleton<AudioManager>.Instance.PlaySound(SimpleSingleton<AudioManager>.Instance.clickUIClip);
        CloseWindow();
    }

    public override void OnPressEscape()
    {
    }
}
