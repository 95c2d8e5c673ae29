/*
 * Each frame, and in edit mode, publishes to shaders where the sun's reflection lands on the y = 0
 * plane, along with the camera's right axis.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SUNReflection : MonoBehaviour {
    public Transform sunTransform;
    public Transform camTransform;

    void Update()
    {
        Vector3 pos = (sunTransform.position - camTransform.position);
        pos.y *= -1;
        pos = pos.normalized;
        // Scaling the mirrored sun direction by cam.y / pos.y gives the point where that ray from
        // the camera meets y = 0. _CameraRight.w is that point's horizontal distance from the
        // camera.
        Vector3 refPos = camTransform.position - pos * (1 / pos.y) * camTransform.position.y;
        Vector3 dir = camTransform.position;
        dir.y = 0;
        transform.position = camTransform.position + camTransform.forward;
        Shader.SetGlobalVector("_ReflectionPosition",new Vector4(refPos.x, refPos.y, refPos.z, 1));
        Shader.SetGlobalVector("_CameraRight", new Vector4(camTransform.right.x, camTransform.right.y, camTransform.right.z, (dir - refPos).magnitude));
    }
}
