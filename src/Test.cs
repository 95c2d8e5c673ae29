using Sirenix.OdinInspector;
using UnityEngine;

/// <summary>
/// Editor test rig: the Odin buttons reset a rigidbody to initPos and throw it at target with a
/// fixed 60 degree launch angle.
/// </summary>
public class Test : MonoBehaviour
{

    public Rigidbody body;
    public Transform target;
    public Vector3 initPos;
    [Button]
    public void Reset()
    {
        body.transform.position = initPos;
        // Kinematic so the body stays at initPos until Run releases it.
        body.isKinematic = true;
    }

    [Button]
    public void Run()
    {
        body.isKinematic = false;
        int angle = 60;
        float force = ThrowableUtils.GetForceThrow(body.transform.position, target.position, angle);
        Vector3 direction = target.position - body.transform.position;
        direction.y = 0;
        direction.Normalize();
        // Flatten, normalise, then set y to tan(60°)≈1.732 so the launch direction leans 60° upward;
        // it is normalised again before the force is applied.
        direction.y = Mathf.Tan(angle * Mathf.Deg2Rad);
        body.AddForce(direction.normalized * force,ForceMode.VelocityChange);
    }
}
