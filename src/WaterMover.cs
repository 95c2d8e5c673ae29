/*
 * Moves the object to the character's position, truncated toward zero on x and z, at its own
 * height, and only when that whole-unit cell changes; for example, x of -0.7 and 0.9 both give 0.
 */
using UnityEngine;

public class WaterMover : MonoBehaviour
{
    public Transform charTrans;


    private Vector3 currCharPos;
    private Vector3 prevCharPos;

    private void Start()
    {
        prevCharPos = new Vector3((int)charTrans.position.x, transform.position.y, (int)charTrans.position.z);
    }

    private void Update()
    {
        currCharPos = new Vector3((int)charTrans.position.x, transform.position.y, (int)charTrans.position.z);
        if (currCharPos != prevCharPos)
        {
            transform.position = currCharPos;

            prevCharPos = currCharPos;
        }
    }
}
