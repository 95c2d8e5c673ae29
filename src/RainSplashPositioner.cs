/*
 * Keeps the object offset units ahead of the camera on the ground plane at its own height. Looking
 * straight up or down puts it under the camera.
 */
using UnityEngine;

public class RainSplashPositioner : MonoBehaviour
{
    public Transform cam;
    public float offset;

    private void Update()
    {
        var position = new Vector2(cam.forward.x, cam.forward.z);
        position = position.normalized * offset;
        var camPos = cam.position + new Vector3(position.x, 0, position.y);
        transform.position = new Vector3(camPos.x, transform.position.y, camPos.z);
    }
}
