/*
 * Logs to the console when colliders tagged cube1 or cube2 enter or leave this object's trigger.
 */
using UnityEngine;

public class TestTriggerCube : MonoBehaviour
{
    /// <summary>
    /// Other tags are ignored and produce no output.
    /// </summary>
    private void OnTriggerEnter(Collider other) {

        if (other.CompareTag("cube1"))
        {
            print("enter cube1");
        }
        if (other.CompareTag("cube2"))
        {
            print("enter cube2");
        }
    }   
    private void OnTriggerExit (Collider other) {

        if (other.CompareTag("cube1"))
        {
            print(" exit cube1");
        }
        if (other.CompareTag("cube2"))
        {
            print(" exit  cube2");
        }
    }
}
