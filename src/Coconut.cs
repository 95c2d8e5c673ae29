/*
 * Grows a coconut model by scaling it up in small steps and spawns the coconut prefab at its pose
 * once it reaches maxSize. Begingrow either resumes a part-grown coconut or resets it and starts
 * Grow after a random delay; the grow flag blocks a second coroutine. Growth pauses while the
 * WeatherManager singleton is paused or the PalmBox is not wet.
 */
using System.Collections;
using UnityEngine;
using CyneVik.Utils;

public class Coconut : MonoBehaviour
{
	public GameObject coconut;
	public float currSize, maxSize = 0.03f, growTime = 60f;
	public Transform parent;
	float t;

	public int waitTimer;

    public bool grow = false;

	public PalmBox pb;

    void Awake ()
    {
		// Expects a PalmBox on the object two levels up the hierarchy.
		pb = transform.parent.parent.GetComponent<PalmBox> ();
    }

	void Start ()
    {
		transform.localScale = new Vector3 (currSize, currSize, currSize);
	}

    IEnumerator Grow ()
    {
        while (currSize < maxSize)
        {
            while (SimpleSingleton<WeatherManager>.Instance.pause || !pb.wet)
            {
                yield return null;
            }

            // From 0.001 to the default 0.03 this takes about 2900 steps of half a real second,
            // roughly 24 minutes of unpaused wet time.
            currSize += 0.00001f;
            transform.localScale = new Vector3(currSize, currSize, currSize);
            yield return new WaitForSecondsRealtime(0.5f);
        }

        currSize = 0.001f;

        var c = Instantiate (coconut);
        c.transform.position = transform.position;
        c.transform.rotation = transform.rotation;
        c.transform.parent = parent;

        grow = false;
    }

    IEnumerator Wait ()
    {
        yield return new WaitForSeconds (waitTimer);
        StartCoroutine (Grow ());
    }

	public void Begingrow ()
    {
        // A size strictly between the start size and maxSize means growth was interrupted, so it
        // resumes without the delay.
        if (currSize > 0.001f && currSize < maxSize)
        {
            if (!grow)
            {
                grow = true;
                StartCoroutine (Grow ());
            }

            return;
        }

        t = 0f;
        currSize = 0.001f;
        transform.localScale = new Vector3 (currSize, currSize, currSize);

		// The integer overload excludes the upper bound, so the delay is 1 to 59 scaled seconds.
		waitTimer = Random.Range (1, 60);
        if (!grow)
        {
            grow = true;
            StartCoroutine (Wait ());
        }
    }
}
