using CyneVik.Utils;
using Raft.Enums;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The item in the player's hand: the slot of the selected in-game hotbar cell, its held model and
/// the buttons it allows.
/// </summary>
public class ActiveItem : MonoBehaviour
{
    // Tool ids that ItemId has no name for (GetItemNameById: HookWithRope, Hammer, FishingRod).
    private const int HookId = 11;
    private const int HammerId = 12;
    private const int FishingRodId = 34;

    public Pickable theirSlot;
    public MyId itemHolder;

    [Header("Held models")]
    public GameObject hook;
    public GameObject fishingRod;
    public GameObject hammer;
    public GameObject axe;
    public GameObject spear;

    /// <summary>
    /// Condition (of 100) a tool loses per use.
    /// </summary>
    public int wearPerUse = 5;

    private int heldId = -1;

    private void Awake()
    {
        theirSlot = itemHolder.slot;
    }

    /// <summary>
    /// Follows the toggle that is on in the in-game hotbar row (clicks, NextSlot, PrevSlot and
    /// SelectSlot all set one). With none on, as after a window clears the rows, the item stays in
    /// hand; while the hook or the rod is out (CanUseInventory off) the hand does not change.
    /// </summary>
    private void Update()
    {
        if (!SimpleSingleton<GameManager>.Instance.CanUseInventory)
        {
            return;
        }

        foreach (Toggle cell in SimpleSingleton<BaseUIManager>.Instance.BottomPanelWindow.gameHotbarCells)
        {
            if (cell.isOn)
            {
                MyId holder = cell.GetComponent<MyId>();
                if (holder != itemHolder)
                {
                    itemHolder = holder;
                    theirSlot = holder.slot;
                }
                break;
            }
        }

        // A new slot or new contents in the same slot (eaten, dragged, crafted) change the model.
        if (theirSlot.propID[0] != heldId)
        {
            heldId = theirSlot.propID[0];
            DisableItem();
            EnableItem();
        }
    }

    public void EnableItem()
    {
        GameObject model = ModelFor(theirSlot.propID[0]);
        HideModels(model);

        if (model != null)
        {
            model.SetActive(true);
            SimpleSingleton<PROJECT.Scripts.Player>.Instance.armsAnimator.ActivateItem();
        }
        else
        {
            IdleArms();
        }
        SetButtons();
    }

    public void DisableItem()
    {
        HideModels(null);
        IdleArms();
        SetButtons();
    }

    /// <summary>
    /// Wears the held item by one use; worn out, it breaks and goes from the hand.
    /// </summary>
    public void DamageItem()
    {
        theirSlot.propCond[0] = Mathf.Max(0, theirSlot.propCond[0] - wearPerUse);
        if (theirSlot.propCond[0] == 0)
        {
            theirSlot.propID[0] = 0;
            theirSlot.quantity[0] = 0;
            theirSlot.maxStack[0] = 0;
            DisableItem();
        }
        itemHolder.SetID_in_that_cell();
    }

    /// <summary>
    /// The item buttons follow the model in hand: hook throw, spear attack, hammer build plan (not
    /// while placing). Fishing, eat, interact and chop buttons are set by their own scripts.
    /// </summary>
    public void SetButtons()
    {
        BaseUIManager ui = SimpleSingleton<BaseUIManager>.Instance;
        ui.buttonHook.SetActive(IsInHand(hook));
        ui.buttonAttack.SetActive(IsInHand(spear));
        ui.buildingPlan.SetActive(IsInHand(hammer) && !SimpleSingleton<PROJECT.Scripts.Player>.Instance.Interactions.buildMode);
    }

    /// <summary>
    /// Hides every held model but the one kept.
    /// </summary>
    private void HideModels(GameObject kept)
    {
        foreach (GameObject model in new[] { hook, fishingRod, hammer, axe, spear })
        {
            if (model != kept)
            {
                model.SetActive(false);
            }
        }
    }

    private static void IdleArms()
    {
        Animator anim = SimpleSingleton<PROJECT.Scripts.Player>.Instance.armsAnimator.anim;
        anim.SetBool("Hook", false);
        anim.SetBool("Idle", true);
    }

    private static bool IsInHand(GameObject model)
    {
        return model.activeSelf;
    }

    private GameObject ModelFor(int itemId)
    {
        switch (itemId)
        {
            case HookId: return hook;
            case FishingRodId: return fishingRod;
            case HammerId: return hammer;
            case (int) ItemId.Axe: return axe;
            case (int) ItemId.Spear: return spear;
            default: return null;
        }
    }
}
