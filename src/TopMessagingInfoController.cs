using UnityEngine;

/// <summary>
/// This is the messaging info controller instance for the top screen bar.
/// </summary>
public class TopMessagingInfoController : BaseMessagingInfoController
{
    private static TopMessagingInfoController _instance;

    // Provides access to the singleton instance.
    public static TopMessagingInfoController Instance
    {
        // Unity treats a destroyed bar as null here, so the search reruns after a scene change.
        get
        {
            // Invokes the initialization logic of the singleton pattern.
            if (_instance == null)
            {
                // Finds the object implementing TopMessagingInfoController in the scene.
                _instance = FindObjectOfType<TopMessagingInfoController>();
            }

            // Null when the scene has no active bar.
            return _instance;
        }
    }
}
