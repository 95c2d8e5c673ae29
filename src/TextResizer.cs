/*
 * Serializable data pairing a Text with an initial and a new font size and rect size; it has no
 * behavior.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class TextResizer
{
    public Text text;
    [Header("init")]
    public int initFontSize;
    public Vector2 initSizeRect;
    [Header("new")]
    public Vector2 newSizeRect;
    public int newFontSize;
}
