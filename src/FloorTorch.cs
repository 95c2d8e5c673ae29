/*
 * Runs a fat-burning torch. UseTorch(1) refuels it and UseTorch(2) lights it or puts it out.
 * TorchBurn uses up fuel once per second until the fuel is gone or the torch goes out. In heavy
 * rain, TorchBurn starts RoofCheck, which puts the torch out when nothing on the Raft layer covers
 * it. Init restores the fat model and a lit fire from the stored fields, and in creative mode
 * Awake gives full fuel and calls Init.
 */
using System.Collections;
using FMODUnity;
using CyneVik.Utils;
using UnityEngine;

public class FloorTorch : MonoBehaviour
{
    public bool isActive;
    public GameObject fire;
    /// <summary>
    /// Seconds of burning per refuel, since TorchBurn takes 1 from the timer per one-second wait:
    /// 600 gives ten minutes.
    /// </summary>
    public float burnTime = 600f;
    public bool gotFat;
    public float timer;
    /// <summary>
    /// Is true while a RoofCheck runs; it keeps TorchBurn from starting a second one and is the
    /// condition of RoofCheck's loop.
    /// </summary>
    private bool doOnce;
    private Coroutine burn;
    public GameObject fat;

    [EventRef]
    public string FMODEvent_pshh;
    FMOD.Studio.EventInstance FMODEventInstance_pshh;
    [EventRef]
    public string FMODEvent_work;
    FMOD.Studio.EventInstance FMODEventInstance_work;

    private void Awake()
    {
        FMODEventInstance_work = RuntimeManager.CreateInstance(FMODEvent_work);
        FMODEventInstance_pshh = RuntimeManager.CreateInstance(FMODEvent_pshh);

        if (SimpleSingleton<GameManager>.Instance.IsCreativeMode)
        {
            gotFat = true;
            timer = burnTime;
            Init();
        }
    }

    public void Init()
    {
        if (gotFat)
        {
            if (!fat.activeSelf)
                fat.SetActive(true);
        }

        // A lit torch with no fuel left (timer 0) stays dark.
        if (isActive && timer > 0f)
        {
            if (!fire.activeSelf)
            {
                fire.SetActive(true);
                FMODEventInstance_work.start();
                FMODEventInstance_work.set3DAttributes(RuntimeUtils.To3DAttributes(gameObject));
            }
            burn = StartCoroutine(TorchBurn());
        }
    }

    public void UseTorch(int reason)
    {
        switch (reason)
        {
            // Refuelling always resets the timer to a full burnTime, whatever was left, and does
            // not light the torch.
            case 1:

                gotFat = true;
                fat.SetActive(true);
                timer = burnTime;
                break;
            case 2:

                // Lighting does not check fuel; with timer 0 TorchBurn skips its loop and puts the
                // fire out again at once.
                if (!isActive)
                {
                    isActive = true;
                    fire.SetActive(true);
                    FMODEventInstance_work.start();
                    FMODEventInstance_work.set3DAttributes(RuntimeUtils.To3DAttributes(gameObject));
                    burn = StartCoroutine(TorchBurn());
                }
                
                else
                {
                    isActive = false;
                    fire.SetActive(false);
                    FMODEventInstance_work.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                    FMODEventInstance_pshh.start();
                    FMODEventInstance_pshh.set3DAttributes(RuntimeUtils.To3DAttributes(gameObject));
                    StopCoroutine(burn);
                }
                    break;
            default:
                break;
        }
    }

    IEnumerator TorchBurn()
    {
        while (isActive && timer > 0f)
        {
            if (SimpleSingleton<WeatherManager>.Instance.pause)
            {
                yield return null;
                continue;
            }
            // In creative mode the timer never drops, so the torch burns until it is put out.
            if (!SimpleSingleton<GameManager>.Instance.IsCreativeMode)
            {
                timer--;
            }

            if (!doOnce && SimpleSingleton<WeatherManager>.Instance.rainy && SimpleSingleton<WeatherManager>.Instance.cloudiness > 0.72f)
            {
                doOnce = true;
                StartCoroutine(RoofCheck());
            }
            yield return new WaitForSeconds(1f);
        }

        // Only running out of fuel removes the fat; a torch put out by rain or by hand keeps its
        // fat and the time it has left.
        if (timer <= 0f)
        {
            fat.SetActive(false);
            gotFat = false;
            isActive = false;
        }

        if (fire.activeSelf)
        {
            fire.SetActive(false);
            FMODEventInstance_work.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            FMODEventInstance_pshh.start();
            FMODEventInstance_pshh.set3DAttributes(RuntimeUtils.To3DAttributes(gameObject));
        }
        // Clearing this also ends any RoofCheck still running, at its next poll.
        doOnce = false;
    }

    IEnumerator RoofCheck()
    {
        // Polls once per real second; when the torch is uncovered in heavy rain, it waits 1 to 2.5
        // s, then ends itself and sets isActive false, which ends TorchBurn's loop within a second
        // and so puts the fire out.
        while (doOnce)
        {
            if (!Physics.Raycast(transform.position, Vector3.up, 5f, LayerMask.GetMask("Raft")) && SimpleSingleton<WeatherManager>.Instance.rainy && SimpleSingleton<WeatherManager>.Instance.cloudiness > 0.72f)
            {

                yield return new WaitForSecondsRealtime(UnityEngine.Random.Range(1, 2.5f));
                doOnce = false;
                if (fire.activeSelf)
                {
                    isActive = false;
                }
            }
            yield return new WaitForSecondsRealtime(1);
        }
    }
}
