/*
 * Swings a door open to 105 degrees or shut to 0 around its local Y axis; each Action call
 * reverses direction based on closed, and Update eases the angle every frame.
 */
using UnityEngine;

public class Door : MonoBehaviour {
    
	public Transform door;

	bool open, close;
	/// <summary>
	/// Set as soon as closing starts, not when it finishes.
	/// </summary>
	public bool closed;

	void Update ()
	{
		if(open)
		{
			closed = false;
			door.localEulerAngles = Vector3.Lerp (door.localEulerAngles, new Vector3 (door.localEulerAngles.x, 105, door.localEulerAngles.z), Time.deltaTime * 2);
		}
		if(close)
		{
			closed = true;
			door.localEulerAngles = Vector3.Lerp (door.localEulerAngles, new Vector3 (door.localEulerAngles.x, 0, door.localEulerAngles.z), Time.deltaTime * 2);
		}

		// Lerp only approaches the target, so the angle is snapped once it comes within a degree.
		if(open && door.localEulerAngles.y >= 104)
		{
			door.localEulerAngles = new Vector3 (door.localEulerAngles.x, 105, door.localEulerAngles.z);
			open = false;
		}

		if(close && door.localEulerAngles.y <= 1)
		{
			door.localEulerAngles = new Vector3 (door.localEulerAngles.x, 0, door.localEulerAngles.z);
			close = false;
		}
	}

	public void Action ()
	{
		if(closed)
		{
			open = true;
			close = false;
		}
		else
		{
			close = true;
			open = false;
		}
	}
}
