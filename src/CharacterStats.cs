/*
 * Tracks the player's health, food, water and experience, and pushes every change to the stats UI.
 * Update drains food and water over time. Health regenerates while food is at least 0.75 or water
 * at least 0.5, and falls by deathSpeed while either is empty. A drop in health turns on the
 * damage indicator. AddExp awards points per action code and levels up against a growing
 * threshold, then SetLvlTexts unlocks crafting and building cells for the new level. In creative
 * mode Start hides the cell titles and switches the component off, and an FMOD heartbeat loop
 * follows health.
 */
using CyneVik.Utils;
using PROJECT.Scripts;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

public class CharacterStats : MonoBehaviour
{
    /// <summary>
    /// Levels above this are clamped back in SetLvlTexts, which also unlocks creative mode at that
    /// point.
    /// </summary>
    public const int MAX_LEVEL = 25;
    /// <summary>
    /// Health, food and water are fractions with 1 as full; nothing clamps them, so food and water
    /// can end slightly below 0 and health slightly above 1.
    /// </summary>
    public float currentHealth = 1f;
    public float currentFood = 1f;
    public float currentWater = 1f;
    /// <summary>
    /// Health lost per second for each empty bar, so empty food and water together double the loss.
    /// </summary>
    public float deathSpeed;
    /// <summary>
    /// Set on level-up; while true, Update counts animTimer down and then redraws the bar through
    /// UnFull.
    /// </summary>
    public bool barIsFull;
    /// <summary>
    /// Drain per second: a full food bar lasts 200 s at 0.005 and a full water bar 80 s at 0.0125.
    /// </summary>
    public float hungerSpeed = 0.005f;
    public float thirstSpeed = 0.0125f;
    public int lvl = 1;
    public float currentExp;
    /// <summary>
    /// Exp needed for the next level, multiplied by expMult on every level-up, e.g. 500, then
    /// 512.5, then about 525.3.
    /// </summary>
    public float expToLvl = 500;
    public float expMult = 1.025f;
    public CraftingItemCellUI[] craftingItemCells;
    public BuildingItemCellUI[] buildingItemCells;
    /// <summary>
    /// Seconds the full level bar stays shown before UnFull; set back to 1.15 after each use.
    /// </summary>
    private float animTimer = 1.15f;
    [FMODUnity.EventRef]
    public string FMODEvent_heart_beat;
    /// <summary>
    /// Created in Awake, started in Start, fed health as pl_Health every frame, stopped and
    /// released in OnDestroy.
    /// </summary>
    private FMOD.Studio.EventInstance FMODEventInstance_heart_beat;
    [FMODUnity.EventRef]
    public string FMODEvent_craft;
    private FMOD.Studio.EventInstance FMODEventInstance_craft;

    /// <summary>
    /// True from a frame in which health fell until the first frame in which it didn't, matching
    /// the damage indicator being on.
    /// </summary>
    private bool pain;
    /// <summary>
    /// Health as of the last drop check; lowered on every drop, raised on gains only while pain is
    /// off.
    /// </summary>
    private float prevHealth;

    private void Awake()
    {
        FMODEventInstance_heart_beat = FMODUnity.RuntimeManager.CreateInstance(FMODEvent_heart_beat);
        FMODEventInstance_craft = FMODUnity.RuntimeManager.CreateInstance(FMODEvent_craft);
    }

    private void OnDestroy()
    {
        FMODEventInstance_heart_beat.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        FMODEventInstance_heart_beat.release();
        FMODEventInstance_craft.release();
    }

    /// <summary>
    /// Plays the craft sound once here and awards the craft action (code 3, 50 exp).
    /// </summary>
    public void PlayCraft()
    {
        FMODUnity.RuntimeManager.PlayOneShot(FMODEvent_craft, this.transform.position);
        AddExp(3);
    }

    public void StopHearbeat()
    {
        FMODEventInstance_heart_beat.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
    }

    public void StartHeartbeat()
    {
        FMODEventInstance_heart_beat.start();
    }

    /// <summary>
    /// Hides the title text of every crafting and building cell.
    /// </summary>
    public void TextsDisabler()
    {
        for (int i = 0; i < craftingItemCells.Length; i++)
        {
            craftingItemCells[i].titleText.gameObject.SetActive(false);
        }
        for (int i = 0; i < buildingItemCells.Length; i++)
        {
            buildingItemCells[i].titleText.gameObject.SetActive(false);
        }
    }

    private void Start()
    {

        // In creative mode no stats are tracked: titles are hidden and the component disabled, so
        // Update never runs.
        if (SimpleSingleton<GameManager>.Instance.IsCreativeMode)
        {
            TextsDisabler();
            this.enabled = false;
            return;
        }
        // The heartbeat parameter is on a 0-100 scale, so full health starts it at 100.
        FMODEventInstance_heart_beat.setParameterValue("pl_Health", 100f);
        StartHeartbeat();
        // levelExp = currentExp / (expToLvl / 100) / 100, which equals currentExp / expToLvl, e.g.
        // 250 of 500 gives 0.5.
        SimpleSingleton<BaseUIManager>.Instance.CharacterStatsUI.SetAllStats(new CharacterStatsUI.CharacterStatsUIDate()
        {
            food = currentFood,
            health = currentHealth,
            water = currentWater,
            level = lvl,
            levelExp = currentExp / (expToLvl / 100f) / 100f
        });
        // Seeds drop detection with the starting health.
        prevHealth = currentHealth;
    }

    /// <summary>
    /// Restores full bars, level 1 and the base 500 threshold, then refreshes the UI; cell unlocks
    /// are not changed here.
    /// </summary>
    public void ResetStats()
    {
        currentHealth = 1;
        currentFood = 1;
        currentWater = 1;
        currentExp = 0;
        expToLvl = 500;
        lvl = 1;
        UpdateUi();
    }

    public void UpdateUi()
    {
        SimpleSingleton<BaseUIManager>.Instance.CharacterStatsUI.SetAllStats(new CharacterStatsUI.CharacterStatsUIDate()
        {
            food = currentFood,
            health = currentHealth,
            water = currentWater,
            level = lvl,
            levelExp = currentExp / (expToLvl / 100f) / 100f
        });
    }

    private void Update()
    {
        // Nothing drains or regenerates while the player is dead.
        if (SimpleSingleton<PROJECT.Scripts.Player>.Instance.IsDead()) return;
        // Maps health 0..1 onto the 0..100 heartbeat parameter.
        FMODEventInstance_heart_beat.setParameterValue("pl_Health", currentHealth * 100f);
        if (currentFood > 0)
        {
            currentFood -= Time.deltaTime * hungerSpeed;
            SimpleSingleton<BaseUIManager>.Instance.CharacterStatsUI.SetFood(currentFood);
        }
        if (currentWater > 0)
        {
            currentWater -= Time.deltaTime * thirstSpeed;
            SimpleSingleton<BaseUIManager>.Instance.CharacterStatsUI.SetWater(currentWater);
        }

        // Regeneration scales with how full each bar is: food at 1.0 adds 0.002 per second, and
        // water at 0.5 or above adds its own share, so both full give 0.004 per second.
        if (currentHealth < 1)
        {
            if (currentFood >= 0.75f)
            {
                currentHealth += Time.deltaTime * (currentFood / 500f);
                SimpleSingleton<BaseUIManager>.Instance.CharacterStatsUI.SetHealth(currentHealth);
            }

            if (currentWater >= 0.5f)
            {
                currentHealth += Time.deltaTime * (currentWater / 500f);
                SimpleSingleton<BaseUIManager>.Instance.CharacterStatsUI.SetHealth(currentHealth);
            }
        }

        // Starvation and thirst each take deathSpeed per second on their own.
        if (currentFood <= 0)
        {
            currentHealth -= Time.deltaTime * deathSpeed;
            SimpleSingleton<BaseUIManager>.Instance.CharacterStatsUI.SetHealth(currentHealth);
        }

        if (currentWater <= 0)
        {
            currentHealth -= Time.deltaTime * deathSpeed;
            SimpleSingleton<BaseUIManager>.Instance.CharacterStatsUI.SetHealth(currentHealth);
        }

        // Only counts after a level-up; at 0, UnFull redraws the bar with the carried-over exp and
        // the new level.
        if (barIsFull)
        {
            animTimer -= Time.deltaTime;
        }

        if (animTimer <= 0)
        {
            UnFull();
            barIsFull = false;
            animTimer = 1.15f;
        }

        // Health fell since the last check: remember the new value and show the damage indicator,
        // which repeats every frame while health keeps falling.
        if (prevHealth > currentHealth)
        {
            pain = true;
            prevHealth = currentHealth;
            SimpleSingleton<BaseUIManager>.Instance.CharacterStatsUI.SetHealth(currentHealth);
            SimpleSingleton<BaseUIManager>.Instance.DamageIndicator.Hurtness();
        }
        else if (pain && prevHealth <= currentHealth)
        {
            // The first frame without a drop clears the indicator; prevHealth isn't raised here,
            // so a gain in this frame is recorded next frame by the last branch.
            pain = false;
            SimpleSingleton<BaseUIManager>.Instance.CharacterStatsUI.SetHealth(currentHealth);
            SimpleSingleton<BaseUIManager>.Instance.DamageIndicator.Safeness();
        }
        else if (prevHealth < currentHealth)
        {
            // Follows regeneration upward so a later drop is measured from the regained value.
            prevHealth = currentHealth;
        }
    }

    /// <summary>
    /// Codes 1 to 4 give 20, 10, 50 and 100 exp, since mult is fixed at 1; any other code adds
    /// nothing but still refreshes the UI. No exp is given during the tutorial.
    /// </summary>
    public void AddExp(int action)
    {
        if(SimpleSingleton<TutorialManager>.Instance.isTutor) return;
        int mult = 1;
        switch (action)
        {
            case 1:
                currentExp += (20 * mult);
                break;
            case 2:
                currentExp += (10 * mult);
                break;
            case 3: //craft
                currentExp += (50 * mult);
                break;
            case 4:
                currentExp += (100 * mult);
                break;
        }

        // Set before the level check, so the fraction can pass 1 for the frame in which the
        // threshold is crossed.
        SimpleSingleton<BaseUIManager>.Instance.CharacterStatsUI.SetLevelExp(currentExp / expToLvl);
        // At most one level per call: e.g. 480 of 500 plus 50 gives 530, so the level rises, exp
        // carries over as 30 and the threshold becomes 512.5.
        if (currentExp >= expToLvl)
        {
            lvl++;
            SimpleSingleton<BaseUIManager>.Instance.CharacterStatsUI.TriggerLevelFull();
            barIsFull = true;
            currentExp = Mathf.Max(0f, currentExp - expToLvl);
            expToLvl *= expMult;
            // Unlocks cells for the new level; the level number itself is shown later by UnFull,
            // once the full-bar animation has run.
            SetLvlTexts();
        }
        else
        {
            SimpleSingleton<BaseUIManager>.Instance.CharacterStatsUI.SetLevel(lvl);
        }
    }

    /// <summary>
    /// Applies only the unlock for the exact current level and doesn't re-apply those of earlier
    /// levels; level 1 locks every cell.
    /// </summary>
    public void SetLvlTexts()
    {
        // Past 25 the level is clamped back to 25 and creative mode is unlocked, so the level-25
        // unlock below runs again.
        if (lvl > MAX_LEVEL)
        {
            lvl = MAX_LEVEL;
            SimpleSingleton<GameManager>.Instance.UnlockCreativeMode();
        }

        // Empty cases unlock nothing. Building cells are used at indices 0-14 and crafting cells
        // at 0-1, so both arrays need at least that many entries.
        switch (lvl)
        {
            case 1:
                foreach (CraftingItemCellUI craftingItemCell in craftingItemCells)
                {
                    craftingItemCell.SetInteractable(false);
                }

                foreach (BuildingItemCellUI buildingItemCell in buildingItemCells)
                {
                    buildingItemCell.SetInteractable(false);
                }

                break;
            case 2:
                craftingItemCells[0].SetInteractable(true);
                break;
            case 3:
                buildingItemCells[0].SetInteractable(true);
                break;
            case 4:
                buildingItemCells[1].SetInteractable(true);
                break;
            case 5:
                buildingItemCells[2].SetInteractable(true);
                break;
            case 6:
                buildingItemCells[3].SetInteractable(true);
                break;
            case 7:
                buildingItemCells[4].SetInteractable(true);
                break;
            case 8:
                buildingItemCells[5].SetInteractable(true);
                break;
            case 9:
                break;
            case 10:
                buildingItemCells[7].SetInteractable(true);
                break;
            case 11:
                craftingItemCells[1].SetInteractable(true);
                break;
            case 12:
                break;
            case 13:
                buildingItemCells[6].SetInteractable(true);
                buildingItemCells[8].SetInteractable(true);
                break;
            case 14:
                break;
            case 15:
                buildingItemCells[9].SetInteractable(true);
                break;
            case 16:
                break;
            case 17:
                buildingItemCells[10].SetInteractable(true);
                break;
            case 18:
                break;
            case 19:
                buildingItemCells[11].SetInteractable(true);
                break;
            case 20:
                break;
            case 21:
                buildingItemCells[12].SetInteractable(true);
                break;
            case 22:
                break;
            case 23:
                buildingItemCells[13].SetInteractable(true);
                break;
            case 24:
                break;
            case 25:
                buildingItemCells[14].SetInteractable(true);
                break;
        }
    }

    /// <summary>
    /// After the full-bar animation, shows the carried-over exp fraction (the same currentExp /
    /// expToLvl as in Start) and the new level.
    /// </summary>
    public void UnFull()
    {
        SimpleSingleton<BaseUIManager>.Instance.CharacterStatsUI.SetLevelExp(currentExp / (expToLvl / 100f) / 100f);
        SimpleSingleton<BaseUIManager>.Instance.CharacterStatsUI.SetLevel(lvl);
    }
}
