/*
 * Declares an empty MonoBehaviour with no fields and no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreativeModePopup : MonoBehaviour
{}
