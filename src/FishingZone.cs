/*
 * Marks where the cork should be cast. While checkingZoneNow holds, it polls four times a second
 * for the nearest Raft-tagged object and turns red within 4 units of it, otherwise blue. When the
 * cork lands, OnCorkCollisionWater turns it green and asks the player controller to look at the
 * cork. With checking off, the camera then turns toward the cork until it is within a degree,
 * after which the rope length is fixed at the current distance and the zone hides itself.
 */
using CyneVik;
using CyneVik.Utils;
using PROJECT.Scripts;
using UnityEngine;

public class FishingZone : MonoBehaviour
{
    private Camera FpsCamera => SimpleSingleton<Player>.Instance.fpsCamera;
    private Cork Cork => SimpleSingleton<Player>.Instance.cork;
    private FishingRod FishingRod => SimpleSingleton<Player>.Instance.fishingRod;

    public Color colorBlue;
    public Color colorRed;
    public Color colorGreen;
    public SpriteRenderer sr;
    private Vector3 thisRotation;
    /// <summary>
    /// Set on enable and cleared on disable; it selects between raft checks and turning the camera.
    /// </summary>
    [HideInInspector] public bool checkingZoneNow;
    private float nextCheckTime;

    private void OnEnable()
    {
        checkingZoneNow = true;
    }
    
    private void OnDisable()
    {
        checkingZoneNow = false;
        StopAllCoroutines();
    }

    public void Reset()
    {
        // Fixed spot 5 ahead and 0.85 below in the parent's space.
        transform.localPosition = new Vector3(0f, -0.85f, 5f);
        sr.color = colorBlue;        
    }

    private void Update()
    {
        if (checkingZoneNow && Time.time > nextCheckTime)
        {
            var rafts = GameObject.FindGameObjectsWithTag("Raft");
            var closest = FindClosestRaft(rafts);

            if (closest != null)
            {
                // The color does not change when no raft exists, since FindClosestRaft then
                // returns null.
                sr.color = Vector3.Distance(transform.position, closest.position) <= 4 ? colorRed : colorBlue;
            }
            
            nextCheckTime = Time.time + 0.25f;
        }
        else if (!checkingZoneNow && SimpleSingleton<Player>.Instance.fpsController.lookToCork)
        {
            // MoveTowards shifts the forward vector by at most deltaTime per frame toward the
            // unnormalized direction to the cork.
            FpsCamera.transform.forward = Vector3.MoveTowards(FpsCamera.transform.forward,
                Cork.corkPos - FpsCamera.transform.position, Time.deltaTime);

            if (Vector3.Angle(
                (Cork.corkPos - FpsCamera.transform.position).normalized,
                FpsCamera.transform.forward.normalized) <= 1)
            {
                Cork.ropeLength =
                    Vector3.Distance(Cork.corkTop.position, FishingRod.transform.position);
                Cork.joint.maxDistance = Cork.ropeLength;
                // Deactivating ends the camera turn, since Update no longer runs.
                gameObject.SetActive(false);
            }
        }
    }

    private Transform FindClosestRaft(GameObject[] rafts)
    {
        //Declare the gameobject that is going to be returned.
        Transform closest = null;

        //Set the distance to the highest numeric value it can be.
        //This assures that the first iteration is always lower then the current distance.
        var distance = Mathf.Infinity;
        // Comparing squared distances gives the same order as real distances without a square
        // root; ties keep the first object found.
        foreach (var item in rafts)
        {
            //Convert the current to a Vector3.
            var diff = item.transform.position - transform.position;

            //Set the value of the current to the sqrMagnitude.
            var curDistance = diff.sqrMagnitude;

            //Check if the distance is lower then the last item.
            if (curDistance < distance)
            {
                //If the distance is lower than update the distance and update the transform component.
                distance = curDistance;
                closest = item.transform;
            }
        }

        return closest;
    }

    public void OnCorkCollisionWater()
    {
        sr.color = colorGreen;
        SimpleSingleton<Player>.Instance.fpsController.lookToCork = true;
    }

    /// <summary>
    /// Same turn as in Update but stepped each physics step. It stops once checking resumes, once
    /// forward matches the cork direction exactly, or once the object is deactivated.
    /// </summary>
    private System.Collections.IEnumerator SetCamVector()
    {
        while (!checkingZoneNow &&
               FpsCamera.transform.forward.normalized != (Cork.corkPos - FpsCamera.transform.position).normalized)
        {
            FpsCamera.transform.forward = Vector3.MoveTowards(FpsCamera.transform.forward,
                Cork.corkPos - FpsCamera.transform.position, Time.deltaTime);

            if (Vector3.Angle(
                (Cork.corkPos - FpsCamera.transform.position).normalized,
                FpsCamera.transform.forward.normalized) <= 1)
            {
                Cork.ropeLength =
                    Vector3.Distance(Cork.corkTop.position, FishingRod.transform.position);
                Cork.joint.maxDistance = Cork.ropeLength;
                gameObject.SetActive(false);
            }

            yield return new WaitForFixedUpdate();
        }
    }
}
