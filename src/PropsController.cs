/*
 * Disables its own object at Start when the game runs in creative mode.
 */
using CyneVik.Utils;
using UnityEngine;

public class PropsController : MonoBehaviour
{
	private void Start()
	{
		if (SimpleSingleton<GameManager>.Instance.IsCreativeMode)
		{
			gameObject.SetActive(false);
		}
	}
}
