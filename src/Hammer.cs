/*
 * Enabling it activates the item on the player's arm animator, and disabling it hides both
 * build-status UI objects.
 */
using CyneVik.Utils;
using UnityEngine;

public class Hammer : MonoBehaviour
{
    private void OnEnable()
    {
        SimpleSingleton<PROJECT.Scripts.Player>.Instance.armsAnimator.ActivateItem();
    }

    private void OnDisable()
    {
        SimpleSingleton<BaseUIManager>.Instance.canNotBuilding.SetActive(false);
        SimpleSingleton<BaseUIManager>.Instance.canBuilding.SetActive(false);
    }
}
