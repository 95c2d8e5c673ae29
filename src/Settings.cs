/*
 * Shows two stored settings on sliders at start and saves each slider change back under its
 * PlayerPrefsX key; unset keys show 4 and 30.
 */
using UnityEngine;
using UnityEngine.UI;

public class Settings : MonoBehaviour
{
    public Slider stickSlider;
    public Slider touchSlider;
    
    private void Start()
    {
        touchSlider.value = PlayerPrefsX.GetFloat("Sens", 4f);
        stickSlider.value = PlayerPrefsX.GetFloat("Size", 30f);
    }

    public void UpdateSizeStick(float value)
    {
        PlayerPrefsX.SetFloat("Size", value);
    }
    public void UpdateSens(float value)
    {
        PlayerPrefsX.SetFloat("Sens", value);
    }
}
