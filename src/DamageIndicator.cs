using UnityEngine;

/// <summary>
/// The hurt overlay, shown while health is falling.
/// </summary>
public class DamageIndicator : MonoBehaviour
{
    public GameObject hurtOverlay;

    public void Hurtness()
    {
        hurtOverlay.SetActive(true);
    }

    public void Safeness()
    {
        hurtOverlay.SetActive(false);
    }
}
