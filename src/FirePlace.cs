/*
 * Runs a cooking fire. SetFood puts wood or food on it and shows its model, and Update lights the
 * fire once wood and raw food are both present. Update then counts the cooking timer down, and
 * when it reaches zero it swaps the raw food for its fried form, puts the fried item in the pickup
 * slot and uses up the wood. FoodTaken clears the fried food. In heavy rain, RoofCheck removes the
 * wood when nothing on the Raft layer covers the fire. SetFood, finished cooking and FoodTaken
 * each report to SaveLoadManager.FurnacesUpdate, and the FMOD instances made in Awake play the
 * burning and hissing sounds.
 */
using System.Collections;
using FMODUnity;
using CyneVik.Utils;
using UnityEngine;

[System.Serializable]
public class FirePlace : MonoBehaviour
{
    public GameObject wood;
    public bool gotWood;
    public GameObject foodFish;
    public GameObject foodFishFry;
    public GameObject foodShark;
    public GameObject foodSharkFry;
    public GameObject fire;
    public bool gotFood;
    public bool gotFat;
    public Pickable slot;
    public float timer;
    public int foodType = 0;
    public float timeForFood = 10f;
    bool coroutine;
    /// <summary>
    /// Is true while the burning sound still has to start; Update starts the sound and clears it
    /// when the fire lights, and RoofCheck acts only while it is false, that is, on a fire already
    /// burning.
    /// </summary>
    bool doOnce = true;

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
    }

    /// <summary>
    /// Fried types only show their model and set foodType, not gotFood, so they never start
    /// cooking; wood sets gotWood but leaves foodType alone; unknown types change nothing but still
    /// report a furnace update.
    /// </summary>
    public void SetFood(int type)
    {
        switch (type)
        {
            case (int)ProjectResources.rawFish:
                foodFish.SetActive(true);
                gotFood = true;
                foodType = type;
                break;
            case (int)ProjectResources.fishFry:
                foodFishFry.SetActive(true);
                foodType = type;
                break;
            case (int)ProjectResources.rawShark:
                foodShark.SetActive(true);
                gotFood = true;
                foodType = type;
                break;
            case (int)ProjectResources.sharkFry:
                foodSharkFry.SetActive(true);
                foodType = type;
                break;
            case (int)ProjectResources.wood:
                wood.SetActive(true);
                gotWood = true;
                break;
            default:
                break;
        }
        SimpleSingleton<SaveLoadManager>.Instance.FurnacesUpdate();
    }

    IEnumerator RoofCheck()
    {
        // Casts a ray 5 units up against the Raft layer; if it finds no cover, it waits 1 to 2.5
        // real seconds and then clears gotWood, and on its next frame Update puts the fire out
        // because the wood is gone.
        if (!Physics.Raycast(transform.position, Vector3.up, 5f, LayerMask.GetMask("Raft")) && !doOnce)
        {
            yield return new WaitForSecondsRealtime(UnityEngine.Random.Range(1, 2.5f));
            gotWood = false;
            doOnce = true;
            timer = timeForFood;
            StopCoroutine(RoofCheck());
        }
        yield return new WaitForSeconds(1f);
    }

    private void Update()
    {
        // The wood model follows gotWood every frame, so clearing gotWood from anywhere also hides
        // it.
        if (gotWood)
        {
            wood.SetActive(true);
        }
        else
        {
            wood.SetActive(false);
        }

        if (gotFood && gotWood)
        {
            if (!fire.activeSelf)
            {
                fire.SetActive(true);
            }
            if (SimpleSingleton<TutorialManager>.Instance.waitWhileFirePlaceStartWork)
            {
                SimpleSingleton<TutorialManager>.Instance.waitWhileFirePlaceStartWork = false;
            }
            // This early return also skips the rain checks, the sound start and the cooking-done
            // check below, so a paused fire neither cooks nor goes out.
            if (SimpleSingleton<WeatherManager>.Instance.pause)
            {
                return;
            }
            timer -= Time.deltaTime;
            // The timer is held at 1 while the player sleeps, so food cannot finish cooking during
            // sleep.
            if (SimpleSingleton<PROJECT.Scripts.Player>.Instance.Interactions.isSleeping)
            {
                timer = 1;
            }
        }
        else
        {
            // The fire went out because wood or raw food is missing, so the timer returns to the
            // full timeForFood: with timeForFood 10, a fire put out with 4 s left starts again at
            // 10.
            if (fire.activeSelf)
            {
                fire.SetActive(false);
                FMODEventInstance_pshh.start();
                FMODEventInstance_pshh.set3DAttributes(RuntimeUtils.To3DAttributes(gameObject));
                FMODEventInstance_work.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            }
            timer = timeForFood;
        }

        // Above 0.8 cloudiness with rain, a roof check starts on each frame the fire burns; below
        // 0.7 all checks stop, and between the two any running check carries on.
        if (SimpleSingleton<WeatherManager>.Instance.cloudiness > 0.8f && SimpleSingleton<WeatherManager>.Instance.rainy && fire.activeSelf)
        {
            StartCoroutine(RoofCheck());
        }

        if (SimpleSingleton<WeatherManager>.Instance.cloudiness < 0.7f)
        {
            StopAllCoroutines();
        }

        if (doOnce && fire.activeSelf)
        {
            FMODEventInstance_work.start();
            FMODEventInstance_work.set3DAttributes(RuntimeUtils.To3DAttributes(gameObject));
            doOnce = false;
        }

        // Cooking finished: the wood is used up and gotFat is set, and doOnce is reset so the
        // burning sound starts again next time the fire lights.
        if (timer <= 0f && fire.activeSelf)
        {
            FMODEventInstance_work.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            FMODEventInstance_pshh.start();
            FMODEventInstance_pshh.set3DAttributes(RuntimeUtils.To3DAttributes(gameObject));
            fire.SetActive(false);
            gotWood = false;
            gotFat = true;
            doOnce = true;

            switch (foodType)
            {
                case (int)ProjectResources.rawFish:
                    foodFishFry.SetActive(true);
                    foodFish.SetActive(false);
                    // Only the first slot entry is set, to one fried item of the matching type.
                    slot.propID[0] = (int)ProjectResources.fishFry;
                    slot.quantity[0] = 1;
                    gotFood = false;
                    foodType = (int)ProjectResources.fishFry;
                    timer = timeForFood;
                    break;
                case (int)ProjectResources.rawShark:
                    foodSharkFry.SetActive(true);
                    foodShark.SetActive(false);
                    gotFood = false;
                    slot.propID[0] = (int)ProjectResources.sharkFry;
                    slot.quantity[0] = 1;
                    foodType = (int)ProjectResources.sharkFry;
                    timer = timeForFood;
                    break;
                default:
                    break;
            }
            SimpleSingleton<SaveLoadManager>.Instance.FurnacesUpdate();
        }
    }

    /// <summary>
    /// Only fried food is cleared; with raw food or noType the models stay as they are, but the
    /// furnace update is still reported.
    /// </summary>
    public void FoodTaken()
    {
        if (foodType == (int)ProjectResources.fishFry)
        {
            foodFishFry.SetActive(false);
            foodType = (int)ProjectResources.noType;
        }

        if (foodType == (int)ProjectResources.sharkFry)
        {
            foodSharkFry.SetActive(false);
            foodType = (int)ProjectResources.noType;
        }
        SimpleSingleton<SaveLoadManager>.Instance.FurnacesUpdate();
    }
}
