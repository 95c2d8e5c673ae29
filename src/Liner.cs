/*
 * While updateLine is set, each Update copies the world positions of the listed transforms into
 * this object's LineRenderer, in edit mode as well.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class Liner : MonoBehaviour
{
    Transform posA;
    Transform POSB;
    public List<Transform> positions_tr;
    LineRenderer lineR;

    public bool updateLine;

    private void OnEnable()
    {
        // Cached on enable; Update uses it without checking, so the object needs a LineRenderer.
        lineR = GetComponent<LineRenderer>();
    }
    void Update()
    {
        if (updateLine)
        {
            int curr = positions_tr.Count;
            // Setting the count first makes indices 0 to Count - 1 valid, and an empty list clears
            // the line.
            lineR.positionCount = curr;
            for (int i = 0; i < curr; i++)
            {
                lineR.SetPosition(i, positions_tr[i].position);
            }
        }
        
    }
}
