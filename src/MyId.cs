using CyneVik.Utils;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A UI cell: shows one slot (icon, quantity, condition) and carries the item id that the info panels
/// are chosen by. Crafting and building cells have no slot and keep the id set in the scene.
/// </summary>
public class MyId : MonoBehaviour
{
    public Pickable slot;
    public GameObject my_item;
    public int id;

    public Text quantityText;
    public Image conditionFill;

    private int shownId = -1;
    private int shownQuantity;
    private int shownCond;

    public void SetID_in_that_cell()
    {
        if (slot == null)
        {
            return;
        }

        id = slot.propID[0];
        shownId = id;
        shownQuantity = slot.quantity[0];
        shownCond = slot.propCond[0];

        my_item.SetActive(id != 0);
        if (id != 0)
        {
            my_item.GetComponent<Image>().sprite = SimpleSingleton<ItemInfo_Manager>.Instance.FindSprite_ByID(id);
        }

        quantityText.text = id != 0 && shownQuantity > 1 ? shownQuantity.ToString() : "";
        conditionFill.gameObject.SetActive(id != 0 && shownCond > 0);
        conditionFill.fillAmount = shownCond / 100f;
    }

    /// <summary>
    /// Pickups (Interactions.AddItem) change slots without a redraw call, so a cell also redraws
    /// itself when its slot no longer matches what it shows.
    /// </summary>
    private void LateUpdate()
    {
        if (slot != null && (slot.propID[0] != shownId || slot.quantity[0] != shownQuantity || slot.propCond[0] != shownCond))
        {
            SetID_in_that_cell();
        }
    }

    public bool IsOn()
    {
        return GetComponent<Toggle>().isOn;
    }

    /// <summary>
    /// Another toggle of this cell's group that is on (the one just chosen when this one turns off),
    /// or null.
    /// </summary>
    public Toggle LastToggleInGroup()
    {
        Toggle toggle = GetComponent<Toggle>();
        foreach (Toggle other in toggle.group.ActiveToggles())
        {
            if (other != toggle && other.GetComponent<MyId>() != null)
            {
                return other;
            }
        }
        return null;
    }
}
