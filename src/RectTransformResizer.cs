/*
 * Serializable data pairing a RectTransform with an initial and a new size; it has no behavior.
 */
using UnityEngine;

[System.Serializable]
public class RectTransformResizer
{
    public RectTransform RectTransform;
    [Header("init")]
    public Vector2 initSizeRect;
    [Header("new")]
    public Vector2 newSizeRect;
}
