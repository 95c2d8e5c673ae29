/*
 * Applies one named preset of material and UI image settings when the object wakes. The preset
 * whose name equals nameActivePresets gets each entry's color and texture written onto its
 * material, and each entry's sprite and color written onto its Image; the other presets are left
 * untouched.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorizedPresets : MonoBehaviour
{
    public Object[] sourcesAtlases;
    [Space] public string nameActivePresets;

    public ColorizedPreset[] presets;


    void Awake()
    {
        // Stays 0 when no preset name matches, so the first preset is applied by default; an empty
        // array applies nothing.
        int idActive=0;
        for (int i = 0; i < presets.Length; i++)
        {
            if (presets[i].name == nameActivePresets)
            {
                idActive = i;
                break;
            }
        }

        for (int i = 0; i < presets.Length; i++)
        {
            if (i == idActive)
            {
                for (int j = 0; j < presets[i].materialColors.Length; j++)
                {
                    presets[i].materialColors[j].material.color=presets[i].materialColors[j].materialColor;
                    presets[i].materialColors[j].material.mainTexture = presets[i].materialColors[j].texture;
                }

                for (int j = 0; j < presets[i].images.Length; j++)
                {
                    presets[i].images[j].image.sprite = presets[i].images[j].sprite;
                    presets[i].images[j].image.color = presets[i].images[j].imageColor;

                }
            }
        }
    }
}
