/*
 * PropertyAttribute with one public flag, UseDefaultTagFieldDrawer, which defaults to false.
 */
using UnityEngine;

namespace CyneVik.Utils.Attributes
{
    public class TagSelectorAttribute : PropertyAttribute
    {
        public bool UseDefaultTagFieldDrawer;
    }
}
