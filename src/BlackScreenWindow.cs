/*
 * A popup with no behaviour of its own, which ignores OnPressEscape.
 */
using CyneVik.Utils;
using UnityEngine;

public class BlackScreenWindow : WindowPopup
{
    public override void OnPressEscape()
    {
        
    }
}
