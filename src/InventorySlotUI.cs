/*
 * Same binding as InventorySlot: slotIndex is taken at Start from the object's sibling order.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventorySlotUI : MonoBehaviour
{
	public Inventory inventory;

	public int slotIndex;

	public Text slotQuantity;

	public Text slotText;

	private void Start()
	{
		slotIndex = transform.GetSiblingIndex();
	}
}
