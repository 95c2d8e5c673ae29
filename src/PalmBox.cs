/*
 * Grows a palm in a planter box. Use makes the dirt, seeds and wetness shown match the stored
 * flags. When the dirt is dry, Use freezes the grow animation and starts RainCheck, which waits
 * for rain. When the dirt is wet, Use starts Wetness, which plays the grow animation while seeds
 * are planted, then starts the three coconuts growing, until the wet time runs out and Use dries
 * the dirt again. Load puts back the saved wet time, coconut sizes and animation position, then
 * calls Use. In creative mode the palm is shown fully grown and none of this runs.
 */
using System.Collections;
using CyneVik.Utils;
using UnityEngine;

public class PalmBox : MonoBehaviour
{
    public GameObject dirt;
    public Material dirtDry, dirtWet;
    public bool gotDirt;
    public bool gotSeeds;
    public bool wet;
    public float animSpeed = 0.25f;
    public float wetnessTime = 60f;
    public int parentId;
    public float wetTimer;
    public GameObject palm;
    public Animator palmAnim;
    Animation grow;
    public float currAnimTime;
    public Coconut nut_1_script, nut_2_script, nut_3_script;
    public GameObject leafs;

    public float newAnimTime;
    /// <summary>
    /// The wet time Wetness starts from: Use sets it to wetnessTime whenever the dirt is dry, and
    /// Load sets it from savingWetTimer.
    /// </summary>
    public float newWetTimer;

    /// <summary>
    /// Load copies these saved values back into the wet timer and the three coconuts.
    /// </summary>
    public float savingWetTimer;
    public float savingNut1Size;
    public float savingNut2Size;
    public float savingNut3Size;

    Coroutine rainCheck, wetness;


    private void Awake()
    {
        if (SimpleSingleton<GameManager>.Instance.IsCreativeMode)
        {
            dirt.SetActive(true);
            palm.SetActive(true);
            palmAnim.speed = 0;
            // Playing at normalized time 1 with speed 0 holds the last frame, so the palm shows
            // fully grown.
            palmAnim.Play("grow", 0, 1);
        }
        else
            palmAnim.speed = animSpeed;
    }

    public void Load()
    {
        if (!SimpleSingleton<GameManager>.Instance.IsCreativeMode)
        {
            newWetTimer = savingWetTimer;

            nut_1_script.currSize = savingNut1Size;
            nut_2_script.currSize = savingNut2Size;
            nut_3_script.currSize = savingNut3Size;

            // If saved wet time is left, Wetness resumes from it, for example 25 s; if none is
            // left, the dirt counts as dry and Use's dry branch resets the timer to wetnessTime.
            if (newWetTimer <= 0)
                wet = false;

            palmAnim.Play("grow", 0, currAnimTime);
            Use();
        }
    }

    public void Use()
    {
        if (!SimpleSingleton<GameManager>.Instance.IsCreativeMode)
        {
            dirt.SetActive(gotDirt);

            // Without seeds the grow animation goes back to its first frame and stays there.
            if (!gotSeeds)
            {
                currAnimTime = 0;
                palmAnim.Play("grow", 0, 0);
                palmAnim.speed = 0;
            }

            // Dry dirt freezes growth and waits for rain; the next wetting gives the full
            // wetnessTime again. A rain check that finds rain at once wets the dirt through its own
            // Use, so the wet branch does not run a second time here.
            if (!wet)
            {
                dirt.GetComponent<Renderer>().material = dirtDry;
                palmAnim.speed = 0;
                newWetTimer = wetnessTime;
                if (rainCheck != null) StopCoroutine(rainCheck);
                rainCheck = StartCoroutine(RainCheck());
            }
            else if (wet && gotDirt)
            {
                dirt.GetComponent<Renderer>().material = dirtWet;
                palmAnim.speed = animSpeed;
                if (rainCheck != null) StopCoroutine(rainCheck);
                if (wetness != null) StopCoroutine(wetness);
                wetness = StartCoroutine(Wetness());
            }
        }
        else
        {
            dirt.SetActive(true);
            palm.SetActive(true);
        }
    }

    IEnumerator Wetness()
    {
        // Time counts down in 0.1 s steps; the loop ends once the time is up and the dirt dries.
        wetTimer = newWetTimer;  
        while (wetTimer > -1)
        {
            // While paused, growth stops and the wet timer does not run down.
            if (SimpleSingleton<WeatherManager>.Instance.pause)
            {
                palmAnim.speed = 0;
                yield return null;
                continue;
            }
            if (gotSeeds)
            {
                if (currAnimTime < 1)
                {
                    palmAnim.speed = animSpeed;
                    // The normalized time of the animator state reaches 1 when the grow clip has
                    // played through once, and that ends the growing phase.
                    currAnimTime = palmAnim.GetCurrentAnimatorStateInfo(0).normalizedTime;
                }
                else
                {
                    // On the first pass after full growth all three coconuts start and the
                    // animation freezes; on later passes any coconut whose grow flag is off is
                    // started again.
                    if(palmAnim.speed != 0)
                    {
                        nut_1_script.Begingrow();
                        nut_2_script.Begingrow();
                        nut_3_script.Begingrow();
                        palmAnim.speed = 0;
                    }
                    if (!nut_1_script.grow)
                    {
                        nut_1_script.Begingrow();
                    }
                    if (!nut_2_script.grow)
                    {
                        nut_2_script.Begingrow();
                    }
                    if (!nut_3_script.grow)
                    {
                        nut_3_script.Begingrow();
                    }
                }
            }
            // Once time is up this runs Use once to dry the dirt and ends the loop.
            if (wetTimer <= 0)
            {
                wet = false;
                Use();
                yield break;
            }

            yield return new WaitForSeconds(0.1f);
            // Each pass waits 0.1 s and takes 0.1 from the timer, so a wetnessTime of 60 gives
            // about 600 passes before the dirt dries.
            wetTimer -= 0.1f;
        }
    }

    IEnumerator RainCheck()
    {
        // Waits in one-second real-time steps until cloudiness is at least 0.75 and it is raining.
        while (SimpleSingleton<WeatherManager>.Instance.cloudiness < 0.75f || SimpleSingleton<WeatherManager>.Instance.rainy == false)
            yield return new WaitForSecondsRealtime(1f);
        wet = true;
        Use();
    }
}
