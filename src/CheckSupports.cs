/*
 * Reruns CheckSupport on every ceiling clone among Raft-tagged objects on three frames in a row
 * after checkNow is set. Each pass that reaches the last object counts itself and rearms checkNow,
 * and a count of 3 stops it.
 */
using UnityEngine;

public class CheckSupports : MonoBehaviour
{
	public bool checkNow;

	public int numOfChecks;

	private void Update()
	{
		if (numOfChecks == 3)
		{
			numOfChecks = 0;
			checkNow = false;
		}

		if (checkNow)
		{
			CheckNow();
		}
	}

	public void CheckNow()
	{
		checkNow = false;
		GameObject[] array = GameObject.FindGameObjectsWithTag("Raft");
		foreach (GameObject raftPart in array)
		{
			if ((bool)raftPart && raftPart.name == "Ceil(Clone)")
			{
				raftPart.GetComponent<Floor>().CheckSupport();
			}

			if (raftPart == array[array.Length - 1])
			{
				numOfChecks++;
				checkNow = true;
			}
		}
	}
}
