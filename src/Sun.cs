/*
 * Copies the camera's rotation onto this object. When a directional light is set, it also places
 * the object 2500 units back along the light's forward from the camera and 10 units lower, also in
 * edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Sun : MonoBehaviour
{
    public Light directionalLight;
    public Transform litTransform;
    public Transform camTransform;
    
    void Start()
    {
        if (directionalLight != null)
        litTransform = directionalLight.transform;
    }

    void Update()
    {
        if (!camTransform)
            return;

        if (litTransform == null)
        if (directionalLight != null)
            litTransform = directionalLight.transform;

        transform.eulerAngles = camTransform.eulerAngles;
        if (directionalLight != null)
        transform.position = camTransform.position - litTransform.forward * 2500 - new Vector3(0,10,0);
    }
}
