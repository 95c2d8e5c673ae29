/*
 * Manages a wall fixture with two torch slots, right (code 1) and left (code 2). hasTorches
 * records which torches are mounted and activeTorch which fires are lit, each as 0 none, 1 right,
 * 2 left, 3 both. Lighting a slot starts a burn coroutine that counts that slot's timer down once
 * a second until the timer runs out or activeTorch drops the slot. While a fire burns in heavy
 * rain, a roof-check coroutine casts a ray upward and puts the fire out if nothing covers it. Both
 * slots share one looping work sound and one hiss sound, and CheckFire reports each fire change to
 * the save manager.
 */
using System.Collections;
using FMODUnity;
using CyneVik.Utils;
using Sirenix.OdinInspector;
using UnityEngine;
using Random = UnityEngine.Random;

public class WallTorchController : MonoBehaviour
{
    /// <summary>
    /// Burn loops keep running only while this value includes their slot, so changing it ends them
    /// at their next check.
    /// </summary>
    public int activeTorch;

    /// <summary>
    /// Each flag is set while that slot's roof-check coroutine runs, so a burn loop starts at most
    /// one. It is cleared when the check puts the fire out or the burn loop ends.
    /// </summary>
    private bool doOnceL;
    private bool doOnceR;
    /// <summary>
    /// These handles are kept so UseTorch can stop a slot's loop when that fire is put out.
    /// </summary>
    private Coroutine burnL, burnR;
    public Material fired;
    public GameObject fireLeft;
    public GameObject fireRight;

    [EventRef]
    public string FMODEvent_pshh;
    [EventRef]
    public string FMODEvent_work;

    /// <summary>
    /// Both instances are created once in Awake and shared by the two slots, so the work sound
    /// stops only when neither fire is lit.
    /// </summary>
    private FMOD.Studio.EventInstance FMODEventInstance_pshh;

    private FMOD.Studio.EventInstance FMODEventInstance_work;
    /// <summary>
    /// Works as bit 1 for the right slot plus bit 2 for the left.
    /// </summary>
    public int hasTorches;

    /// <summary>
    /// These hold the remaining burn ticks per slot, and a slot can be lit only while its timer is
    /// above 0.
    /// </summary>
    [HideInInspector] public float timerL;

    [HideInInspector] public float timerR;

    public GameObject torchLeft;

    public GameObject torchRight;

    [Header("For debug only")] public int useTorchAction;

    /// <summary>
    /// With the default 300, a torch lasts about 300 unpaused game seconds, and Init treats a timer
    /// equal to this as never lit.
    /// </summary>
    public float burnTime = 300;


    private void Awake()
    {
        FMODEventInstance_work = RuntimeManager.CreateInstance(FMODEvent_work);
        FMODEventInstance_pshh = RuntimeManager.CreateInstance(FMODEvent_pshh);
    }

    /// <summary>
    /// hasTorches and both timers must be set before this call, and a value outside 0 to 3 leaves
    /// torch visibility unchanged.
    /// </summary>
    public void Init()
    {
        switch (hasTorches)
        {
            case 0:
                torchRight.SetActive(false);
                torchLeft.SetActive(false);
                break;
            case 1:
                torchRight.SetActive(true);
                torchLeft.SetActive(false);
                break;
            case 2:
                torchRight.SetActive(false);
                torchLeft.SetActive(true);
                break;
            case 3:
                torchRight.SetActive(true);
                torchLeft.SetActive(true);
                break;
        }

        // A fresh torch at exactly burnTime stays unlit. The burn loop checks activeTorch at once,
        // so unless the loaded activeTorch includes this slot, the loop ends right away and puts
        // the fire back out.
        if (!fireRight.activeSelf && timerR > 0 && timerR != burnTime)
        {
            fireRight.SetActive(true);
            burnR = StartCoroutine(RightTorchBurn());
        }

        if (!fireLeft.activeSelf && timerL > 0 && timerL != burnTime)
        {
            fireLeft.SetActive(true);
            burnL = StartCoroutine(LeftTorchBurn());
        }

        // A spent torch gets the fired material whether or not it was lit.
        if (timerR <= 0)
            torchRight.GetComponent<MeshRenderer>().material = fired;


        if (timerL <= 0)
            torchLeft.GetComponent<MeshRenderer>().material = fired;
    }

    /// <summary>
    /// Runs while doOnceR is set, checking once a second for anything on the "Raft" layer within 5
    /// units straight above the right torch. With no cover in heavy rain it waits a random 1 to 2.5
    /// real seconds, then puts the fire out and ends the loop.
    /// </summary>
    private IEnumerator RoofCheckR()
    {
        while (doOnceR)
        {
            if (!Physics.Raycast(torchRight.transform.position, Vector3.up, 5, LayerMask.GetMask("Raft")) &&
                SimpleSingleton<WeatherManager>.Instance.rainy && SimpleSingleton<WeatherManager>.Instance.cloudiness > .72f)
            {
                // The delay is real time, so it still passes with the time scale at 0.
                yield return new WaitForSecondsRealtime(Random.Range(1f, 2.5f));
                // Clearing the flag ends this loop after the wait below. Removing the right slot
                // from activeTorch makes RightTorchBurn exit and call CheckFire; with both lit
                // (3), activeTorch becomes 2.
                doOnceR = false;
                if (fireLeft.activeSelf)
                    activeTorch = 2;
                else
                    activeTorch = 0;
                // The player may have put the fire out during the wait, so the hiss plays only if
                // this check puts it out.
                if (fireRight.activeSelf)
                {
                    fireRight.SetActive(false);
                    if (!fireLeft.activeSelf)
                        FMODEventInstance_work.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                    FMODEventInstance_pshh.start();
                    FMODEventInstance_pshh.set3DAttributes(RuntimeUtils
                        .To3DAttributes(gameObject));
                }
            }

            // When covered or without heavy rain, the check repeats every real second while the
            // flag stays set.
            yield return new WaitForSecondsRealtime(1f);
        }
    }

    /// <summary>
    /// Mirrors RoofCheckR for the left torch; when it puts the fire out, activeTorch becomes 1 if
    /// the right fire still burns, else 0.
    /// </summary>
    private IEnumerator RoofCheckL()
    {
        while (doOnceL)
        {
            if (!Physics.Raycast(torchLeft.transform.position, Vector3.up, 5, LayerMask.GetMask("Raft")) &&
                SimpleSingleton<WeatherManager>.Instance.rainy && SimpleSingleton<WeatherManager>.Instance.cloudiness > .72f)
            {
                yield return new WaitForSecondsRealtime(Random.Range(1f, 2.5f));
                doOnceL = false;
                if (fireRight.activeSelf)
                    activeTorch = 1;
                else
                    activeTorch = 0;
                if (fireLeft.activeSelf)
                {
                    fireLeft.SetActive(false);
                    if (!fireRight.activeSelf)
                        FMODEventInstance_work.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                    FMODEventInstance_pshh.start();
                    FMODEventInstance_pshh.set3DAttributes(RuntimeUtils
                        .To3DAttributes(gameObject));
                }
            }

            yield return new WaitForSecondsRealtime(1f);
        }
    }

    /// <summary>
    /// Each tick takes 1 from timerR (except in creative mode) and waits one scaled second, so
    /// timerR at 300 burns out after 300 unpaused ticks.
    /// </summary>
    private IEnumerator RightTorchBurn()
    {
        while ((activeTorch == 1 || activeTorch == 3) && timerR > 0) //Sa raznasa pri dujd
        {
            // While the weather manager reports pause, the loop waits frame by frame without
            // counting down.
            while (SimpleSingleton<WeatherManager>.Instance.pause)
                yield return null;

            if (!SimpleSingleton<GameManager>.Instance.IsCreativeMode)
                timerR -= 1; //Ton na goreneto/s
            // Heavy rain means rainy with cloudiness above 0.72.
            if (!doOnceR && SimpleSingleton<WeatherManager>.Instance.rainy &&
                SimpleSingleton<WeatherManager>.Instance.cloudiness > .72f)
            {
                doOnceR = true;
                StartCoroutine(RoofCheckR());
            }

            yield return new WaitForSeconds(1);
        }

        // Reached when the timer runs out or activeTorch has lost the right slot, through
        // RoofCheckR or a CheckFire call after the fire went out.
        if (timerR <= 0)
            torchRight.GetComponent<MeshRenderer>().material = fired;

        // If the timer ran out while the fire was still on, the fire is put out here with the
        // hiss.
        if (fireRight.activeSelf)
        {
            fireRight.SetActive(false);
            if (!fireLeft.activeSelf)
                FMODEventInstance_work.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            FMODEventInstance_pshh.start();
            FMODEventInstance_pshh.set3DAttributes(RuntimeUtils.To3DAttributes(gameObject));
        }

        // Clearing the flag also ends a still-running RoofCheckR at its next check.
        doOnceR = false;
        CheckFire();
    }

    private IEnumerator LeftTorchBurn()
    {
        while ((activeTorch == 2 || activeTorch == 3) && timerL > 0) //Sa raznasa pri dujd
        {
            while (SimpleSingleton<WeatherManager>.Instance.pause)
                yield return null;

            if (!SimpleSingleton<GameManager>.Instance.IsCreativeMode)
                timerL -= 1; //Ton na goreneto/s
            if (!doOnceL && SimpleSingleton<WeatherManager>.Instance.rainy &&
                SimpleSingleton<WeatherManager>.Instance.cloudiness > .72f)
            {
                doOnceL = true;
                StartCoroutine(RoofCheckL());
            }

            yield return new WaitForSeconds(1);
        }

        if (timerL <= 0)
            torchLeft.GetComponent<MeshRenderer>().material = fired;


        if (fireLeft.activeSelf)
        {
            fireLeft.SetActive(false);
            if (!fireRight.activeSelf)
                FMODEventInstance_work.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            FMODEventInstance_pshh.start();
            FMODEventInstance_pshh.set3DAttributes(RuntimeUtils.To3DAttributes(gameObject));
        }

        doOnceL = false;
        CheckFire();
    }

    /// <summary>
    /// Slot 1 is right and 2 is left; hasTorches 2 with torch 1 gives 3. An occupied slot or any
    /// other code changes nothing, and timers are left as they were.
    /// </summary>
    public void AddTorch(int torch) //Dodavame torcha koj legna na shkaf
    {
        switch (torch)
        {
            case 1:
                if (hasTorches == 0)
                {
                    torchRight.SetActive(true);
                    hasTorches = 1;
                }
                else if (hasTorches == 2)
                {
                    torchRight.SetActive(true);
                    hasTorches = 3;
                }

                break;
            case 2:
                if (hasTorches == 0)
                {
                    torchLeft.SetActive(true);
                    hasTorches = 2;
                }
                else if (hasTorches == 1)
                {
                    torchLeft.SetActive(true);
                    hasTorches = 3;
                }

                break;
        }
    }

    /// <summary>
    /// The fire is put out before the torch is hidden. Setting the timer to 0 blocks relighting
    /// through UseTorch, and CheckFire then drops the slot from activeTorch so its burn loop ends.
    /// </summary>
    public void RemoveTorch(int torch) //Zabivame torch na shkafa
    {
        switch (torch)
        {
            case 1:
                if (hasTorches == 1)
                {
                    if (fireRight.activeSelf)
                    {
                        fireRight.SetActive(false);
                        // Here only the right torch is mounted, so the work sound stops without
                        // checking the left fire.
                        FMODEventInstance_work.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                        FMODEventInstance_pshh.start();
                        FMODEventInstance_pshh.set3DAttributes(RuntimeUtils
                            .To3DAttributes(gameObject));
                    }

                    torchRight.SetActive(false);
                    hasTorches = 0;
                    timerR = 0;
                    CheckFire();
                }
                else if (hasTorches == 3)
                {
                    if (fireRight.activeSelf)
                    {
                        fireRight.SetActive(false);
                        if (!fireLeft.activeSelf)
                            FMODEventInstance_work.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                        FMODEventInstance_pshh.start();
                        FMODEventInstance_pshh.set3DAttributes(RuntimeUtils
                            .To3DAttributes(gameObject));
                    }

                    torchRight.SetActive(false);
                    hasTorches = 2;
                    timerR = 0;
                    CheckFire();
                }

                break;
            case 2:
                if (hasTorches == 2)
                {
                    if (fireLeft.activeSelf)
                    {
                        fireLeft.SetActive(false);
                        FMODEventInstance_work.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                        FMODEventInstance_pshh.start();
                        FMODEventInstance_pshh.set3DAttributes(RuntimeUtils
                            .To3DAttributes(gameObject));
                    }

                    torchLeft.SetActive(false);
                    hasTorches = 0;
                    timerL = 0;
                    CheckFire();
                }
                else if (hasTorches == 3)
                {
                    if (fireLeft.activeSelf)
                    {
                        fireLeft.SetActive(false);
                        if (!fireRight.activeSelf)
                            FMODEventInstance_work.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                        FMODEventInstance_pshh.start();
                        FMODEventInstance_pshh.set3DAttributes(RuntimeUtils
                            .To3DAttributes(gameObject));
                    }

                    torchLeft.SetActive(false);
                    hasTorches = 1;
                    timerL = 0;
                    CheckFire();
                }

                break;
        }
    }

    /// <summary>
    /// Odin draws this as an inspector button that calls UseTorch with useTorchAction.
    /// </summary>
    [Button]
    public void OnUse()
    {
        UseTorch(useTorchAction);
    }

    /// <summary>
    /// Toggles the fire in a slot. It only lights while the timer is above 0. Each relight starts a
    /// new burn loop, and putting the fire out stops it.
    /// </summary>
    public void UseTorch(int torch)
    {
        switch (torch)
        {
            case 1:
                if (!fireRight.activeSelf && timerR > 0)
                {
                    fireRight.SetActive(true);
                    FMODEventInstance_work.start();
                    FMODEventInstance_work.set3DAttributes(RuntimeUtils.To3DAttributes(gameObject));
                    // CheckFire must run before the loop starts, because the loop checks
                    // activeTorch at once and would otherwise exit and put the fire straight out.
                    CheckFire();
                    burnR = StartCoroutine(RightTorchBurn());
                }
                else if (fireRight.activeSelf)
                {
                    fireRight.SetActive(false);
                    if (!fireLeft.activeSelf)
                        FMODEventInstance_work.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                    FMODEventInstance_pshh.start();
                    FMODEventInstance_pshh.set3DAttributes(RuntimeUtils.To3DAttributes(gameObject));
                    CheckFire();
                    // Stops the running burn loop, so a relight runs only its own.
                    StopCoroutine(burnR);
                }

                break;
            case 2:
                if (!fireLeft.activeSelf && timerL > 0)
                {
                    fireLeft.SetActive(true);
                    FMODEventInstance_work.start();
                    FMODEventInstance_work.set3DAttributes(RuntimeUtils.To3DAttributes(gameObject));
                    CheckFire();
                    burnL = StartCoroutine(LeftTorchBurn());
                }
                else if (fireLeft.activeSelf)
                {
                    fireLeft.SetActive(false);
                    if (!fireRight.activeSelf)
                        FMODEventInstance_work.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                    FMODEventInstance_pshh.start();
                    FMODEventInstance_pshh.set3DAttributes(RuntimeUtils.To3DAttributes(gameObject));
                    CheckFire();
                    StopCoroutine(burnL);
                }

                break;
        }
    }

    /// <summary>
    /// The active torch objects decide hasTorches, which is the inverse of the switch in Init.
    /// </summary>
    public void CheckTorch() //Hvashtame torcha za save+
    {
        if (torchRight.activeSelf)
        {
            if (torchLeft.activeSelf)
                hasTorches = 3;
            else
                hasTorches = 1;
        }
        else if (torchLeft.activeSelf)
        {
            hasTorches = 2;
        }
        else
        {
            hasTorches = 0;
        }

        SimpleSingleton<SaveLoadManager>.Instance.UpdateWallTorch();
    }

    /// <summary>
    /// Burn loops read the result, so calling this after a fire goes out ends that slot's loop at
    /// its next check.
    /// </summary>
    public void CheckFire() //Prevedenie v int kogo madame
    {
        if (fireRight.activeSelf && fireLeft.activeSelf)
            activeTorch = 3;
        else if (fireRight.activeSelf)
            activeTorch = 1;
        else if (fireLeft.activeSelf)
            activeTorch = 2;
        else
            activeTorch = 0;

        SimpleSingleton<SaveLoadManager>.Instance.UpdateWallTorch();
    }
}
