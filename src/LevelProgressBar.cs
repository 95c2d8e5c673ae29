/*
 * Holds Inspector references to an Animator, Slider and Text for a level display, with no
 * behavior.
 */
using CyneVik.Utils;
using UnityEngine;
using UnityEngine.UI;

public class LevelProgressBar : MonoBehaviour
{
    public Animator animator;
    public Slider levelSlider;
    public Text levelText;
}
