/*
 * On enable, moves to height 2 over the look-at point, then rotates speed degrees per frame around
 * its own up axis.
 */
using CyneVik.Utils;
using PROJECT.Scripts;
using UnityEngine;

public class CameraOrbit : MonoBehaviour
{
    public float speed = 0.1f;
    public Transform lookAtPoint;

    private void OnEnable()
    {
        transform.position = new Vector3(lookAtPoint.position.x, 2, lookAtPoint.position.z);
    }

    private void Update()
    {
        transform.Rotate(Vector3.up, speed);
    }
}
