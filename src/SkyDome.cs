/*
 * Keeps this object over the camera at height zero, defaulting to the main camera, also in edit
 * mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SkyDome : MonoBehaviour {
    public Transform camTransform;

    void Start()
    {
    	if (camTransform == null)
        	camTransform = Camera.main.transform;
    }

    void Update()
    {
if (camTransform != null)
        transform.position = new Vector3(camTransform.position.x, 0, camTransform.position.z);
	}
}
