// Stand-in for the digitald4 InputManager (com.digitald4.InputManager): named buttons and axes bound to
// keys, read through the engine's Input. The class is global so that scripts which don't import the
// namespace reach it too; the namespace exists for those that do.
using System.Collections.Generic;
using UnityEngine;

public static class InputManager
{
    /// <summary>Bound before InputConfigure rebinds them: Cancel (Escape), Horizontal (D/A), Vertical (W/S).</summary>
    static readonly Dictionary<string, KeyCode> buttons = new Dictionary<string, KeyCode> { ["Cancel"] = KeyCode.Escape };
    static readonly Dictionary<string, (KeyCode positive, KeyCode negative)> axes = new Dictionary<string, (KeyCode, KeyCode)>
    {
        ["Horizontal"] = (KeyCode.D, KeyCode.A), ["Vertical"] = (KeyCode.W, KeyCode.S),
    };

    /// <summary>What the on-screen stick and touch pad last set, added to the axis of that name.</summary>
    static readonly Dictionary<string, float> virtualAxes = new Dictionary<string, float>();

    static bool Key(KeyCode k) => k != KeyCode.None && Input.GetKey(k);

    /// <summary>An unknown button is never pressed.</summary>
    public static bool GetButton(string name) => buttons.TryGetValue(name, out var k) && Key(k);
    public static bool GetButtonDown(string name) => buttons.TryGetValue(name, out var k) && k != KeyCode.None && Input.GetKeyDown(k);
    public static bool GetButtonUp(string name) => buttons.TryGetValue(name, out var k) && k != KeyCode.None && Input.GetKeyUp(k);

    /// <summary>A bound axis is -1, 0 or 1 from its keys; any other (Mouse X, Mouse Y, Mouse ScrollWheel) is the engine's axis of that name;
    /// plus the on-screen value set for it.</summary>
    public static float GetAxis(string name) =>
        (axes.TryGetValue(name, out var a) ? (Key(a.positive) ? 1f : 0f) - (Key(a.negative) ? 1f : 0f) : Input.GetAxis(name))
        + (virtualAxes.TryGetValue(name, out var v) ? v : 0f);

    /// <summary>An on-screen control's value for the axis; it stays until set again.</summary>
    public static void SetAxis(string axis, float value) => virtualAxes[axis] = value;

    /// <summary>The bool (primary binding) is always true from the game; there is one binding a name.</summary>
    public static void ChangeAxis(string axis, KeyCode positive, KeyCode negative, bool primary) => axes[axis] = (positive, negative);
    public static void ChangeButtonKey(string button, KeyCode key, bool primary) => buttons[button] = key;
}

namespace com.digitald4.InputManager
{
    internal static class Namespace { }
}
