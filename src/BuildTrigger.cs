/*
 * Places and hides build phantoms for one selected item at a time. Activate records lastItemId and
 * shows that item's trigger object from triggersNew. SetPhantomPos then moves the matching phantom
 * from the EntitiesManager dictionary onto a trigger transform and turns its placement checks on.
 * Deactivate hides the trigger, puts the phantom back under the "Phantoms" object and turns its
 * checks off. Both later calls act on lastItemId, so Activate must run first.
 */
using System.Collections.Generic;
using CyneVik.Utils;
using Raft;
using Raft.Enums;
using Sirenix.OdinInspector;
using UnityEngine;

public class BuildTrigger : SerializedMonoBehaviour
{
	public bool isActive;

	[HideInInspector]
	public ItemId lastItemId;

	public GameObject[] triggers;

	public Dictionary<ItemId, GameObject> triggersNew;

	/// <summary>
	/// Shared with EntitiesManager; the dictionary indexer throws if lastItemId has no phantom
	/// entry.
	/// </summary>
	private Dictionary<ItemId, GameObject> phantoms => SimpleSingleton<EntitiesManager>.Instance.phantoms;

	public void SetPhantomPos(Transform pos)
	{
		// Enabling CheckFreeSpace starts its per-frame overlap test and tinting; the collider lets
		// its trigger callbacks fire.
		phantoms[lastItemId].GetComponent<CheckFreeSpace>().enabled = true;
		phantoms[lastItemId].GetComponent<BoxCollider>().enabled = true;

		switch (lastItemId)
		{
			case ItemId.Bed:
				phantoms[lastItemId].transform.parent = pos;
				phantoms[lastItemId].transform.localPosition = Vector3.zero;
				phantoms[lastItemId].transform.localEulerAngles = Vector3.zero;
				// Only this last offset holds: the bed stays parented to pos, unrotated, one unit
				// back along local z.
				phantoms[lastItemId].transform.localPosition = new Vector3(0f, 0f, -1f);
				break;
			case ItemId.Spikes:
				// Spikes copy the trigger's world pose, raised 0.11 on y.
				phantoms[lastItemId].transform.position =
					new Vector3(pos.position.x, pos.position.y + 0.11f, pos.position.z);
				phantoms[lastItemId].transform.rotation = pos.rotation;
				break;
			case ItemId.ResourceNet:
				phantoms[lastItemId].transform.parent = pos;
				phantoms[lastItemId].transform.localPosition = new Vector3(1f, 0.05f, -1f);
				phantoms[lastItemId].transform.localEulerAngles = Vector3.zero;
				break;
			default:
				phantoms[lastItemId].transform.position = pos.position;
				phantoms[lastItemId].transform.rotation = pos.rotation;
				break;
		}
	}

	public void Activate(ItemId itemId)
	{
		isActive = true;

		if (triggersNew.ContainsKey(itemId))
		{
			triggersNew[itemId].SetActive(true);
		}
		
		lastItemId = itemId;
	}

	public void Deactivate()
	{
		isActive = false;
		
		if (triggersNew.ContainsKey(lastItemId))
		{
			triggersNew[lastItemId]?.SetActive(false);
		}

		// Bed and ResourceNet were parented to the trigger in SetPhantomPos, so they are detached
		// even when the phantom is inactive.
		if (lastItemId == ItemId.ResourceNet || lastItemId == ItemId.Bed)
		{
			phantoms[lastItemId].transform.parent = GameObject.Find("Phantoms").transform;
			phantoms[lastItemId].transform.localPosition = Vector3.zero;
		}

		if (!phantoms[lastItemId].activeInHierarchy)
		{
			return;
		}

		phantoms[lastItemId].transform.parent = GameObject.Find("Phantoms").transform;

		foreach (MeshRenderer meshRenderer in phantoms[lastItemId].GetComponent<PhantomScript>().renderers)
		{
			meshRenderer.enabled = false;
		}

		// Turning CheckFreeSpace off runs its OnDisable, which also clears the player's canBuild.
		phantoms[lastItemId].GetComponent<CheckFreeSpace>().enabled = false;
		phantoms[lastItemId].GetComponent<BoxCollider>().enabled = false;
	}
}
