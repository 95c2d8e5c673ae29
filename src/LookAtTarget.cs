using UnityEngine;

/// <summary>
/// While enabled, keeps the hook turned toward its target (the rope's end at the player's hand),
/// in flight and while it rides on a hooked piece.
/// </summary>
public class LookAtTarget : MonoBehaviour
{
    public Transform target;

    private void LateUpdate()
    {
        if (target != null)
        {
            transform.LookAt(target);
        }
    }
}
