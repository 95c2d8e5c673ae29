/*
 * Binds one UI slot to an Inventory; slotIndex comes from its sibling position at Start, and
 * Update does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventorySlot : MonoBehaviour
{
	public Inventory inventory;

	public int slotIndex;

	public Text slotQuantity;

	public Text slotText;

	private void Start()
	{
		slotIndex = transform.GetSiblingIndex();
	}

	private void Update()
	{
	}
}
