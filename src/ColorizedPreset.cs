using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A named colour scheme that ColorizedPresets applies: material colours and textures, image
/// sprites and colours.
/// </summary>
[System.Serializable]
public class ColorizedPreset
{
    public string name;
    public MaterialColor[] materialColors;
    public ImageColor[] images;

    [System.Serializable]
    public class MaterialColor
    {
        public Material material;
        public Color materialColor;
        public Texture texture;
    }

    [System.Serializable]
    public class ImageColor
    {
        public Image image;
        public Sprite sprite;
        public Color imageColor;
    }
}
