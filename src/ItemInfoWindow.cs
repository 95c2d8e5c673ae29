using UnityEngine;

/// <summary>
/// One item's description panel, opened and closed by ItemInfo_Manager.
/// </summary>
public class ItemInfoWindow : WindowPopup
{
    public override void OnPressEscape()
    {
        
    }
}
