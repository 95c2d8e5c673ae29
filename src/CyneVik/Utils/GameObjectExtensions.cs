using UnityEngine;

namespace CyneVik.Utils
{
    public static class GameObjectExtensions
    {
        /// <summary>
        /// The nearest T on the object itself or up its parents; null when there is none.
        /// </summary>
        public static T GetClosestParentComponent<T>(this GameObject gameObject) where T : Component
        {
            for (Transform t = gameObject.transform; t != null; t = t.parent)
            {
                T component = t.GetComponent<T>();
                if (component != null)
                {
                    return component;
                }
            }
            return null;
        }
    }
}
