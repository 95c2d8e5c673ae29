/*
 * Spawns prefabSpawn at the world origin when the object wakes, then enables the BoxCollider of
 * every object tagged TutorialLimit. ToggleTutorialLimitFloor can later switch those colliders on
 * or off.
 */
using UnityEngine;

public class PrefabDisabledComponent : MonoBehaviour
{
   public GameObject prefabSpawn;

   private void Awake()
   {
       Instantiate(prefabSpawn, Vector3.zero, Quaternion.identity);
       ToggleTutorialLimitFloor(true);
   }

   public void ToggleTutorialLimitFloor(bool active)
   {
       StartCoroutine(ToggleTutorialLimitFloorCor(active));
   }

   private System.Collections.IEnumerator ToggleTutorialLimitFloorCor(bool active)
   {
       var objs=GameObject.FindGameObjectsWithTag("TutorialLimit");
       print($"SEt tutotrial limits to :  {active} {objs.Length}");
       if (objs != null && objs.Length!=0)
       {
           for (int i = 0; i < objs.Length; i++)
           {
               objs[i].GetComponent<BoxCollider>().enabled = active;
           }
       }
       // The colliders are switched in the coroutine's first step, during the StartCoroutine call;
       // this wait only follows that work.
       yield return new WaitForEndOfFrame();
   }
}
