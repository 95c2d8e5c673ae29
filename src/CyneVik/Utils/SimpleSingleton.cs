using UnityEngine;

namespace CyneVik.Utils
{
    /// <summary>
    /// The scene's one T, found on first use and cached, so it is valid inside other objects' Awake.
    /// Null while there is none. Subclasses keep their own Awake and Start.
    /// </summary>
    public abstract class SimpleSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<T>();
                }
                return instance;
            }
        }
    }
}
