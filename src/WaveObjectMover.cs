/*
 * Makes an object bob on waves. Start stores its base position and rotation, optionally adding
 * random yaw and a random height offset, then starts a coroutine. Each frame, the coroutine
 * samples a sine wave at two x points one unit apart, driven by WeatherManager time. It raises the
 * object by the average of the two samples and tilts it around z by their difference.
 */
using UnityEngine;
using System.Collections;

public class WaveObjectMover : MonoBehaviour
{
    public Pickable pickScript;
    public bool randomizeRotation;

    public bool randomizeHeight;
    float rnd;

    private Vector3 thisPosition;
    private Vector3 thisRotation;
    private Vector3 thisTransformPosition;

    public bool runInEditMode = false;

    public float multiplier = 1f;

    void Start()
    {
        // With randomizeHeight, the offset lies in [-0.2, 0.2); otherwise it is fixed at -0.025.
        rnd = randomizeHeight ? ((Random.value * 2 - 1) * 0.2f) : -0.025f;
        thisPosition = transform.position;
        thisTransformPosition = thisPosition;
        if (randomizeRotation)
        {
            transform.eulerAngles = transform.eulerAngles + new Vector3(0, Random.value * 360f, 0);
        }
        thisRotation = transform.eulerAngles;
        StartCoroutine(SineWave());
    }

    IEnumerator SineWave()
    {
        while (true)
        {
            float pos1 = (Mathf.Sin(((thisTransformPosition.x - 1.0f) + (CyneVik.Utils.SimpleSingleton<WeatherManager>.Instance.ioTime * 4.0f))) * 0.2f * WeatherManager.WaveHeightMultiplyer) + rnd;
            float pos2 = (Mathf.Sin((thisTransformPosition.x + (CyneVik.Utils.SimpleSingleton<WeatherManager>.Instance.ioTime * 4.0f))) * 0.2f * WeatherManager.WaveHeightMultiplyer) + rnd;
            thisTransformPosition = thisPosition + new Vector3(0, (pos1 + pos2) * 0.5f, 0) * multiplier;
            transform.position = thisTransformPosition;
            // 57.29578 converts radians to degrees; for example, a sample difference of 0.1 gives
            // about 5.74 degrees before the multiplier.
            transform.eulerAngles = thisRotation + new Vector3(0, 0, Mathf.Asin((pos2 - pos1) / 1.0f) * 57.29578f * multiplier);
            yield return new WaitForEndOfFrame();
        }
    }

    public void ResetTransform()
    {
        // The base height is forced to 1 and the yaw to 25, whatever the transform currently
        // holds.
        thisPosition = new Vector3(transform.position.x, 1f, transform.position.z);
        thisTransformPosition = transform.position;
        thisRotation = new Vector3(0, 25f, 0);
    }
}
