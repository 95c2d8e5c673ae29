/*
 * Only stores a public flag and a Pickable reference; no behaviour.
 */
using UnityEngine;

public class ResourceNet : MonoBehaviour
{
    public bool gotProp;
    public Pickable propScript;
}
