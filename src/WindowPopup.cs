/*
 * Base for animated popups. Awake caches the Animator and hashes the trigger names. OpenWindow and
 * CloseWindow flip isOpen and fire the matching trigger only on a real state change, so repeated
 * calls do nothing. Subclasses extend the open and close overrides and must implement
 * OnPressEscape.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Animator))]
public abstract class WindowPopup : MonoBehaviour
{
    public Animator animator;

    public string showTriggerKey = "Show";
    public string closeTriggerKey = "Hide";

    protected bool isOpen;

    private WaitForEndOfFrame endOfFrame;

    private AnimatorStateInfo animatorStateInfo;

    private int showTriggerHash;
    private int closeTriggerHash;
    
    public virtual void Awake()
    {
        if (animator == null)
        {
            animator = GetComponent<Animator>();
        }
        // Names are hashed once here, so changing the trigger keys after Awake has no effect;
        // overrides of Awake must call this base.
        showTriggerHash = Animator.StringToHash(showTriggerKey);
        closeTriggerHash = Animator.StringToHash(closeTriggerKey);

        endOfFrame = new WaitForEndOfFrame();
    }

    public virtual void OpenWindow()
    {
        if (isOpen == false)
        {
            isOpen = true;
            animator.SetTrigger(showTriggerHash);
        }
    }

    public virtual void CloseWindow()
    {
        if (isOpen == true)
        {
            isOpen = false;
            animator.SetTrigger(closeTriggerHash);
        }
    }

    public virtual void CloseWindow(System.Action actionBeforeClose)
    {
        if (isOpen == true)
        {
            isOpen = false;

            // The callback runs after isOpen is cleared but before the hide trigger, and not at
            // all if the window was already closed.
            actionBeforeClose?.Invoke();
            
            animator.SetTrigger(closeTriggerHash);
        }
    }
    
    public void RecalculateLayout(RectTransform rectTransform)
    {
        // Waits to the end of the frame before rebuilding the layout; StartCoroutine needs this
        // GameObject to be active.
        StartCoroutine(RecalculateLayoutCor(rectTransform));
    }
    private IEnumerator RecalculateLayoutCor(RectTransform rectTransform)
    {
        yield return endOfFrame;
        UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransform);
    }
    
    public bool IsOpenWindow()
    {
        return isOpen;
    }

    public abstract void OnPressEscape();

}
