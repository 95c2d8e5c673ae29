using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The health, food, water and experience bars with the level number; all values are fractions from
/// 0 to 1 except the level.
/// </summary>
public class CharacterStatsUI : MonoBehaviour
{
    public class CharacterStatsUIDate
    {
        public float food;
        public float health;
        public float water;
        public int level;
        public float levelExp;
    }

    public Image healthBar;
    public Image foodBar;
    public Image waterBar;
    public Image levelExpBar;
    public Text levelText;

    [Header("Level full")]
    public Animator animator;
    public string levelFullTriggerKey = "LevelFull";

    public void SetAllStats(CharacterStatsUIDate data)
    {
        SetHealth(data.health);
        SetFood(data.food);
        SetWater(data.water);
        SetLevelExp(data.levelExp);
        SetLevel(data.level);
    }

    public void SetHealth(float value)
    {
        healthBar.fillAmount = value;
    }

    public void SetFood(float value)
    {
        foodBar.fillAmount = value;
    }

    public void SetWater(float value)
    {
        waterBar.fillAmount = value;
    }

    public void SetLevelExp(float value)
    {
        levelExpBar.fillAmount = value;
    }

    public void SetLevel(int level)
    {
        levelText.text = level.ToString();
    }

    /// <summary>
    /// The bar shows full while the animation plays; CharacterStats.UnFull sets the carried-over
    /// experience and the new level afterwards.
    /// </summary>
    public void TriggerLevelFull()
    {
        levelExpBar.fillAmount = 1f;
        animator.SetTrigger(levelFullTriggerKey);
    }
}
