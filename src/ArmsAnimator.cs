/*
 * Passes item enable, disable and button setup through to the active slot, swaps which of the
 * cork's two fish objects is shown, and sets arm animator flags. TakeEnd ends a take or place
 * action: it turns the player's first-person controller back on, clears canTake and both animator
 * flags, then re-enables the item.
 */
using PROJECT.Scripts;
using UnityEngine;
using CyneVik.Utils;


public class ArmsAnimator : MonoBehaviour
{
    public Transform armBase;
    public ActiveItem activeSlot;
    public Animator anim;
    /// <summary>
    /// Resolved through the player singleton on every access, so it always refers to the cork the
    /// player currently has.
    /// </summary>
    public Cork corkScript => SimpleSingleton<PROJECT.Scripts.Player>.Instance.cork;
    public bool canTake;

    public void EnableItem()
    {
        activeSlot.EnableItem();
    }

    public void DisableItem()
    {
        activeSlot.DisableItem();
    }
    
    public void TakeFish()
    {
        corkScript.fish_1.SetActive(false);
        corkScript.fish_2.SetActive(true);
    }
    
    public void TakeFishEnd()
    {
        corkScript.fish_2.SetActive(false);
    }

    public void TakeEnd()
    {
        SimpleSingleton<PROJECT.Scripts.Player>.Instance.fpsController.enabled = true;
        canTake = false;
        anim.SetBool("Take", false);
        anim.SetBool("Place", false);
        activeSlot.EnableItem();
    }

    public void CanTake()
    {
        canTake = true;
    }

    /// <summary>
    /// Moves the arms from the idle pose to the hook pose, the same flags Hook.OnEnable sets.
    /// </summary>
    public void ActivateItem()
    {
        anim.SetBool("Idle", false);
        anim.SetBool("Hook", true);
    }

    public void SetButtons()
    {
        activeSlot.SetButtons();
    }

    public void Attack()
    {
        SimpleSingleton<PROJECT.Scripts.Player>.Instance.Interactions.Attack();
    }

    public void Blocker()
    {
    }

    public void UnBlocker()
    {
    }
}
