/*
 * Animates a Text counter by 600 whenever add or sub is set. Update fixes targetCash and starts a
 * coroutine that moves cash by 9 per frame. The coroutine restarts itself after each end-of-frame
 * wait until it reaches the target, then snaps to it and fires the Norm trigger.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CashCounter : MonoBehaviour
{
    private Text uiText;
    private Animator anim;
    public bool add;
    public bool sub;
    public int cash;
    private int targetCash;

    void Start()
    {
        uiText = this.GetComponent<Text>();
        anim = GetComponent<Animator>();
    }

    void Update () {
        if (add)
        {
            targetCash = cash + 600;
            StartCoroutine(Add());
        }
        if (sub)
        {
            targetCash = cash - 600;
            StartCoroutine(Sub());
        }
    }

    /// <summary>
    /// Example: cash 0 gives a target of 600. After 66 steps cash is 594, the 67th step reaches
    /// 603, and it snaps to 600. The flag is cleared after the first wait, which stops Update from
    /// restarting the count.
    /// </summary>
    IEnumerator Add()
    {
        cash = cash + 9;
        if (cash < targetCash)
        {
            yield return new WaitForEndOfFrame();
            uiText.text = System.Convert.ToString(cash);
            StartCoroutine(Add());
            if (add)
            {
                anim.SetTrigger("Add");
                add = false;
            }
        }
        else
        {
            cash = targetCash;
            uiText.text = System.Convert.ToString(cash);
            anim.SetTrigger("Norm");
        }
        yield return null;
    }    

    IEnumerator Sub()
    {
        cash = cash - 9;
        if (cash > targetCash)
        {
            yield return new WaitForEndOfFrame();
            uiText.text = System.Convert.ToString(cash);
            StartCoroutine(Sub());
            if (sub)
            {
                anim.SetTrigger("Subtract");
                sub = false;
            }
        }
        else
        {
            cash = targetCash;
            uiText.text = System.Convert.ToString(cash);
            anim.SetTrigger("Norm");
        }
    }
}
