using UnityEngine;

/// <summary>
/// Does nothing at runtime; holds a flag set elsewhere.
/// </summary>
public class GameModeSwitcher : MonoBehaviour {


    /// <summary>
    /// Only stored here; this class never reads or resets it.
    /// </summary>
    public bool switchMode=false;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

	}
}
