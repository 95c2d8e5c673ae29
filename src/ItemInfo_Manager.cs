/*
 * Shows an info window for the selected item in three independent UI lists: inventory, crafting
 * and building. It also maps item ids to sprites and to localized names. Each list has its own
 * panels and its own last-selected id, reached by panel type through GetListPanels,
 * GetLastSelected and SetLastSelected, where -1 means nothing is selected. Each *_ItemToggle
 * handler takes a toggle's MyId, closes every window in its list and lets HandleItemInfoPanel open
 * the one for that id. Switching the selected item's toggle off closes all and clears the
 * selection.
 */
using System.Collections.Generic;
using UnityEngine;
using SmartLocalization;
using CyneVik.Utils;
using Sirenix.OdinInspector;

public class ItemInfo_Manager : SimpleSingleton<ItemInfo_Manager>
{
    /// <summary>
    /// None has no panel list, so the helpers do nothing for it and report -1 as its selection.
    /// </summary>
    public enum ItemInfoPanelType
    {
        None,
        Inventory,
        Crafting,
        Building
    }

    [System.Serializable]
    public class ItemInfoPanel
    {
        public ItemInfoWindow infoPanelWindow;
        /// <summary>
        /// The item id whose toggle opens this window; it is compared with MyId.id.
        /// </summary>
        public int my_id;
    }

    #region Inventory
    [Space(20)]
    public List<ItemInfoPanel> inventory_items;
    /// <summary>
    /// These fields start at 0, not -1, so before any selection id 0 already counts as selected.
    /// </summary>
    private int lastSelectInventory;
    #endregion

    #region Crafting
    [Space(20)]
    public List<ItemInfoPanel> crafting_items;
    private int lastSelectCrafting;
    #endregion
    
    #region Building
    [Space(20)]
    public List<ItemInfoPanel> building_items;
    private int lastSelectBuilding;
    #endregion

    [Space(20)]
    public Sprite[] Sprites_by_id;

    [Button]
    public void FillItemInfos()
    {
        
    }

    /// <summary>
    /// If the toggled id is the current selection, only switching it off matters: every window
    /// closes and the selection clears. Otherwise every window closes first, so at most one
    /// remains, and HandleItemInfoPanel decides. Example: last selection 5, toggle 7 on, so all
    /// windows close, window 7 opens and the selection becomes 7.
    /// </summary>
    public void Inventory_ItemToggle(MyId my_id_script)
    {
        int lastSelect = GetLastSelected(ItemInfoPanelType.Inventory);
        if (lastSelect != -1 && lastSelect == my_id_script.id)
        {
            if (!my_id_script.IsOn())
            {
                SetAllVisibleItemInfoPanel(ItemInfoPanelType.Inventory, false);
                SetLastSelected(ItemInfoPanelType.Inventory, -1);
            }
        }
        else
        {
            SetAllVisibleItemInfoPanel(ItemInfoPanelType.Inventory, false);
            HandleItemInfoPanel(my_id_script, ItemInfoPanelType.Inventory);
        }
    }

    /// <summary>
    /// Same steps as Inventory_ItemToggle, against the crafting list and its own selection.
    /// </summary>
    public void Crafting_ItemToggle(MyId my_id_script)
    {
        int lastSelect = GetLastSelected(ItemInfoPanelType.Crafting);
        if (lastSelect != -1 && lastSelect == my_id_script.id)
        {
            if (!my_id_script.IsOn())
            {
                SetAllVisibleItemInfoPanel(ItemInfoPanelType.Crafting, false);
                SetLastSelected(ItemInfoPanelType.Crafting, -1);
            }
        }
        else
        {
            SetAllVisibleItemInfoPanel(ItemInfoPanelType.Crafting, false);
            HandleItemInfoPanel(my_id_script, ItemInfoPanelType.Crafting);
        }
    }
    
    /// <summary>
    /// Same steps as Inventory_ItemToggle, against the building list and its own selection.
    /// </summary>
    public void Building_ItemToggle(MyId my_id_script)
    {
        int lastSelect = GetLastSelected(ItemInfoPanelType.Building);
        if (lastSelect != -1 && lastSelect == my_id_script.id)
        {
            if (!my_id_script.IsOn())
            {
                SetAllVisibleItemInfoPanel(ItemInfoPanelType.Building, false);
                SetLastSelected(ItemInfoPanelType.Building, -1);
            }
        }
        else
        {
            SetAllVisibleItemInfoPanel(ItemInfoPanelType.Building, false);
            HandleItemInfoPanel(my_id_script, ItemInfoPanelType.Building);
        }
    }

    /// <summary>
    /// When the toggle is on, its window opens and becomes the selection. If it is already the
    /// selection, only the same id is rewritten and nothing reopens. When it is off, the result
    /// depends on the toggle that LastToggleInGroup returns.
    /// </summary>
    private void HandleItemInfoPanel(MyId idScript, ItemInfoPanelType panelType)
    {
        if (idScript.IsOn())
        {
            if (GetLastSelected(panelType) == -1)
            {
                SetVisibleItemInfoPanel(idScript.id, panelType, true);
                SetLastSelected(panelType, idScript.id);
            }
            else if (GetLastSelected(panelType) == idScript.id)
            {
                SetLastSelected(panelType, idScript.id);
            }
            else
            {
                SetVisibleItemInfoPanel(idScript.id, panelType, true);
                SetLastSelected(panelType, idScript.id);
            }
        }
        else
        {
            UnityEngine.UI.Toggle last_toggle = idScript.LastToggleInGroup();
            
            // If that toggle's id is nonzero and differs, only this window closes and the
            // selection stays. If it has the same id, nothing changes. If its id is 0, or there is
            // no toggle, the window closes and the selection clears.
            if (last_toggle != null) {
                if(last_toggle.GetComponent<MyId>().id != 0)
                {
                    if (idScript.id != last_toggle.gameObject.GetComponent<MyId>().id)
                    {
                        SetVisibleItemInfoPanel(idScript.id, panelType, false);
                    }
                }
                else
                {
                    SetVisibleItemInfoPanel(idScript.id, panelType, false);
                    SetLastSelected(panelType, -1);
                }
            }
            else
            {
                SetVisibleItemInfoPanel(idScript.id, panelType, false);
                SetLastSelected(panelType, -1);
            }
        }
    }
    /// <summary>
    /// Opens or closes the window of the first panel whose my_id equals id, then stops. An unknown
    /// id, None or an empty list changes nothing.
    /// </summary>
    private void SetVisibleItemInfoPanel(int id, ItemInfoPanelType panelType, bool isOpening)
    {
        List<ItemInfoPanel> items = GetListPanels(panelType);
        if (items != null && items.Count > 0)
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (id == items[i].my_id)
                {
                    if (isOpening)
                    {
                        items[i].infoPanelWindow.OpenWindow();
                    }
                    else
                    {
                        items[i].infoPanelWindow.CloseWindow();
                    }
                    return;
                }
            }
        }
    }
    /// <summary>
    /// The toggle handlers call this with false to clear the list before showing one window.
    /// </summary>
    public void SetAllVisibleItemInfoPanel(ItemInfoPanelType panelType, bool isOpening)
    {
        List<ItemInfoPanel> items = GetListPanels(panelType);
        if (items != null && items.Count > 0)
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (isOpening)
                {
                    items[i].infoPanelWindow.OpenWindow();
                }
                else
                {
                    items[i].infoPanelWindow.CloseWindow();
                }
            }
        }
    }

    /// <summary>
    /// None returns null, which both visibility helpers check for.
    /// </summary>
    private List<ItemInfoPanel> GetListPanels(ItemInfoPanelType panelType)
    {
        switch (panelType)
        {
            case ItemInfoPanelType.Inventory: return inventory_items;
            case ItemInfoPanelType.Crafting: return crafting_items;
            case ItemInfoPanelType.Building: return building_items;
            default: return null;
        }
    }
    /// <summary>
    /// Returns -1, the no-selection value, for a type that has no list.
    /// </summary>
    private int GetLastSelected(ItemInfoPanelType panelType)
    {
        switch (panelType)
        {
            case ItemInfoPanelType.Inventory: return lastSelectInventory;
            case ItemInfoPanelType.Crafting: return lastSelectCrafting;
            case ItemInfoPanelType.Building: return lastSelectBuilding;
            default: return -1;
        }
    }
    /// <summary>
    /// Types without a list are ignored, so None never holds a selection.
    /// </summary>
    private void SetLastSelected(ItemInfoPanelType panelType, int newValue)
    {
        switch (panelType)
        {
            case ItemInfoPanelType.Inventory: lastSelectInventory = newValue; break;
            case ItemInfoPanelType.Crafting: lastSelectCrafting = newValue; break;
            case ItemInfoPanelType.Building: lastSelectBuilding = newValue; break;
            default: break;
        }
    }

    /// <summary>
    /// The id must lie between 0 and Sprites_by_id.Length - 1; other ids throw
    /// IndexOutOfRangeException.
    /// </summary>
    public Sprite FindSprite_ByID(int id)
    {
        return Sprites_by_id[id];
    }

    /// <summary>
    /// Maps item ids to localization keys under ItemDatabase/ and returns LanguageManager's text
    /// for them. 7 and 29 share the Bucket key, and 36 and 37 share the Coconut key. Unlisted ids,
    /// such as 5 or 14, return an empty string.
    /// </summary>
    public string GetItemNameById(int itemId)
    {
        switch (itemId)
        {
            case 1: return LanguageManager.Instance.GetTextValue("ItemDatabase/Planks");
            case 2: return LanguageManager.Instance.GetTextValue("ItemDatabase/Scrap");
            case 3: return LanguageManager.Instance.GetTextValue("ItemDatabase/Dirt");
            case 4: return LanguageManager.Instance.GetTextValue("ItemDatabase/Seaweed");
            case 6: return LanguageManager.Instance.GetTextValue("ItemDatabase/PalmSeeds");
            case 8: return LanguageManager.Instance.GetTextValue("ItemDatabase/WaterBucket");
            case 7:
            case 29:
                return LanguageManager.Instance.GetTextValue("ItemDatabase/Bucket");
            case 9: return LanguageManager.Instance.GetTextValue("ItemDatabase/Hook");
            case 10: return LanguageManager.Instance.GetTextValue("ItemDatabase/Rope");
            case 11: return LanguageManager.Instance.GetTextValue("ItemDatabase/HookWithRope");
            case 12: return LanguageManager.Instance.GetTextValue("ItemDatabase/Hammer");
            case 13: return LanguageManager.Instance.GetTextValue("ItemDatabase/Axe");
            case 15: return LanguageManager.Instance.GetTextValue("ItemDatabase/RawFish");
            case 16: return LanguageManager.Instance.GetTextValue("ItemDatabase/CookedFish");
            case 17: return LanguageManager.Instance.GetTextValue("ItemDatabase/SharkMeat");
            case 18: return LanguageManager.Instance.GetTextValue("ItemDatabase/CoockedSharkMeat");
            case 19: return LanguageManager.Instance.GetTextValue("ItemDatabase/Spear");
            case 30: return LanguageManager.Instance.GetTextValue("ItemDatabase/Cup");
            case 31: return LanguageManager.Instance.GetTextValue("ItemDatabase/CupOfWater");
            case 32: return LanguageManager.Instance.GetTextValue("ItemDatabase/FishFatCup");
            case 34: return LanguageManager.Instance.GetTextValue("ItemDatabase/FishingRod");
            case 35: return LanguageManager.Instance.GetTextValue("ItemDatabase/WaterBottle");
            case 36:
            case 37:
                return LanguageManager.Instance.GetTextValue("ItemDatabase/Coconut");
            case 42: return LanguageManager.Instance.GetTextValue("ItemDatabase/Rags");
            case 45: return LanguageManager.Instance.GetTextValue("ItemDatabase/RagSmall");
            default: break;
        }
        return "";
    }
}
