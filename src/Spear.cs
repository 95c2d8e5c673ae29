/*
 * Declares a component with no members.
 */
using PROJECT.Scripts;
using UnityEngine;

public class Spear : MonoBehaviour
{
}
