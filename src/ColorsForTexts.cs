/*
 * Keeps an Inspector-editable list of name and color pairs for UI text, with no behavior of its
 * own.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ColorsForTexts : MonoBehaviour
{
    [System.Serializable]
    public class text_color
    {
        public string name;
        public Color TextColor;
    }

    public List<text_color> Colors_container;
}
