/*
 * Runs a water still that needs water, wood and a cup. With all three, the fire burns and timer
 * counts down from timeForCup; at zero the inputs are used up and a filled cup is marked ready.
 * SetStuff mirrors the flags onto the visible objects and asks SaveLoadManager to update. The work
 * sound starts once per burn through doOnce, the hiss plays when the fire stops, and the work
 * sound pauses while the main menu is open. Heavy rain with no Raft layer overhead puts the fire
 * out by removing the wood.
 */
using System.Collections;
using FMODUnity;
using CyneVik.Utils;
using PROJECT.Scripts;
using UnityEngine;

public class WaterMaker : MonoBehaviour
{
    private bool coroutine;
    /// <summary>
    /// True when the work sound is not playing; it gates both the one-time start and the rain
    /// check.
    /// </summary>
    private bool doOnce = true;
    public float timeForCup = 20f;

    public GameObject cup;
    public int cupCond;
    public GameObject cupWater;
    public GameObject fire;

    [EventRef]
    public string FMODEvent_pshh;
    [EventRef]
    public string FMODEvent_work;

    private FMOD.Studio.EventInstance FMODEventInstance_pshh;
    private FMOD.Studio.EventInstance FMODEventInstance_work;
	
	public bool gotCup;
    public bool gotWater;
    public bool gotWood;
    public bool ready;
    public float timer;
    public GameObject water;
    public GameObject wood;

    private void OnEnable()
    {
        MainMenuWindow.ChangeStateWindow += MainMenuWindowOnChangeStateWindow;
    }

    private void OnDisable()
    {
        MainMenuWindow.ChangeStateWindow -= MainMenuWindowOnChangeStateWindow;
    }

    private void MainMenuWindowOnChangeStateWindow(bool isOpened)
    {
        FMODEventInstance_work.setPaused(isOpened);
    }
    

    private void Awake()
    {
        FMODEventInstance_work = RuntimeManager.CreateInstance(FMODEvent_work);
        FMODEventInstance_pshh = RuntimeManager.CreateInstance(FMODEvent_pshh);
    }

    private void Start()
    {
        StartCoroutine(WM_Update());
    }

    public void SetStuff()
	{
        
        water.SetActive(gotWater);
        wood.SetActive(gotWood);
        // Before the water is ready, the cup shows only if held and its water is hidden; once
        // ready, both show.
        if (!ready)
        {
            if (gotCup)
            {
                cup.SetActive(true);
            }
            else
            {
                cup.SetActive(false);
            }
            if (cupWater.activeInHierarchy)
            {
                cupWater.SetActive(false);
            }
        }
        else
		{
            cup.SetActive(true);
            cupWater.SetActive(true);
        }
        SimpleSingleton<SaveLoadManager>.Instance.UpdateWatermakers();
    }

    private IEnumerator RoofCheck()
    {
        // Rain affects only a burning still (doOnce false) with nothing on the Raft layer within 5
        // units straight up. After 1 to 2.5 real seconds the wood is lost and the timer restarts.
        if (!Physics.Raycast(transform.position, Vector3.up, 5f, LayerMask.GetMask("Raft")) && !doOnce)
        {
            yield return new WaitForSecondsRealtime(Random.Range(1f, 2.5f));
            doOnce = true;
            gotWood = false;
            SetStuff();
            timer = timeForCup;
            StopCoroutine(RoofCheck());
        }

        yield return new WaitForSecondsRealtime(1f);
    }
    IEnumerator WM_Update()
    {
        
        SimpleSingleton<SaveLoadManager>.Instance.UpdateWatermakers();
        yield return new WaitForSeconds(.1f);
    }

    private void Update()
    {
        // Tutorial waits are cleared as soon as the matching item is present.
        if (SimpleSingleton<TutorialManager>.Instance.watermakerWaitWood)
        {
            if (gotWood)
                SimpleSingleton<TutorialManager>.Instance.watermakerWaitWood = false;
        }

        if (SimpleSingleton<TutorialManager>.Instance.watermakerWaitCup)
        {
            if (gotCup)
                SimpleSingleton<TutorialManager>.Instance.watermakerWaitCup = false;
        }

        if (gotWater && gotWood && gotCup)
        {
            if(!fire.activeSelf)
            fire.SetActive(true);
            if (SimpleSingleton<TutorialManager>.Instance.watermakerWaitWater)
                SimpleSingleton<TutorialManager>.Instance.watermakerWaitWater = false;
            
            // While the weather is paused, the rest of Update is skipped, so the sound, rain check
            // and finish do not run. While asleep, the timer is pinned at 1 so the cup cannot
            // finish.
            if (!SimpleSingleton<WeatherManager>.Instance.pause)
            {
                timer -= Time.deltaTime;
                if (SimpleSingleton<Player>.Instance.Interactions.isSleeping) timer = 1f;
            }
            else return;
        }
        else
        {
            // A fire that goes out swaps the work sound for the hiss, and the countdown starts
            // over.
            if (fire.activeSelf)
            {
                fire.SetActive(false);
                FMODEventInstance_work.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                FMODEventInstance_pshh.start();
                FMODEventInstance_pshh.set3DAttributes(RuntimeUtils.To3DAttributes(gameObject));
            }
            timer = timeForCup;
        }

        if (doOnce && fire.activeInHierarchy)
        {
            FMODEventInstance_work.start();
            FMODEventInstance_work.set3DAttributes(RuntimeUtils.To3DAttributes(gameObject));
            doOnce = false;
            
        }

        // Started every frame while it rains hard on a burning still, and all stopped at once when
        // cloudiness drops below 0.7.
        if (SimpleSingleton<WeatherManager>.Instance.cloudiness > 0.8f &&
            SimpleSingleton<WeatherManager>.Instance.rainy && fire.activeSelf)
            StartCoroutine(RoofCheck());

        if (SimpleSingleton<WeatherManager>.Instance.cloudiness < 0.7f)
            StopAllCoroutines();

        // Example: timeForCup 20 gives 20 seconds of unpaused burning before the water is made and
        // the cup, wood and water are used up.
        if (timer <= 0)
        {
            FMODEventInstance_work.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            FMODEventInstance_pshh.start();
            FMODEventInstance_pshh.set3DAttributes(RuntimeUtils.To3DAttributes(gameObject));
            doOnce = true;
            gotWater = false;
            gotWood = false;
            gotCup = false;
            ready = true;
            cupWater.SetActive(true);

            if (SimpleSingleton<TutorialManager>.Instance.watermakerWaitWaterDone)
                SimpleSingleton<TutorialManager>.Instance.watermakerWaitWaterDone = false;

            SetStuff();
            timer = timeForCup;
        }
    }
}
