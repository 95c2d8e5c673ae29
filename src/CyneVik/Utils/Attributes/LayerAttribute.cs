/*
 * Marker PropertyAttribute with no fields, adding nothing beyond its base type.
 */
using UnityEngine;

namespace CyneVik.Utils.Attributes
{
    public class LayerAttribute : PropertyAttribute
    {
    }
}
