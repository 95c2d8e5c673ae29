/*
 * Holds the Pickable slot array that InventorySlot and InventorySlotUI components reference.
 */
using UnityEngine;

public class Inventory : MonoBehaviour
{
	public Pickable[] inventory;
}
