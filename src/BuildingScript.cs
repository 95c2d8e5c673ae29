/*
 * Tests and spends ingredients from the player's slots for a recipe of one or two item ids. Check
 * sums quantities matching neededIds into q1total and q2total and looks for a slot that could take
 * a result. It sets bttnAct only when both the totals and that space test pass. Craft removes the
 * needed amounts, taking from the smallest matching stack first. It then clears its counters and
 * reruns Check with the last toggle, so bttnAct reflects the new stock.
 */
using CyneVik.Utils;
using PROJECT.Scripts;
using UnityEngine;
using UnityEngine.UI;

public class BuildingScript : MonoBehaviour
{
	public bool bttnAct;

	private bool done;

	public bool haveSpace;

	public int[] neededIds;

	public int[] neededQs;

	private int q1need;

	public int q1total;

	private int q2need;

	public int q2total;

	private Pickable slot1Lowest;

	private Pickable slot2Lowest;

	private Pickable[] slots;

	private Toggle tempToggle;

	private void Start()
	{
		// ToArray copies the list once, but the Pickable objects are shared, so Craft's edits
		// reach the player's slots.
		slots = SimpleSingleton<SaveLoadManager>.Instance.playerSlots.ToArray();
	}

	public void Check(Toggle toggle)
	{
		// A toggle that exists but is off disables the button; a missing toggle falls through to
		// the full check.
		if ((bool)toggle && !toggle.isOn)
		{
			bttnAct = false;
			return;
		}

		q1total = 0;
		q2total = 0;
		bttnAct = false;
		tempToggle = toggle;

		foreach (Pickable pickable in slots)
		{
			if (pickable.propID[0] == neededIds[0])
			{
				q1total += pickable.quantity[0];
			}

			if (neededIds.Length > 1)
			{
				if (pickable.propID[0] == neededIds[1])
				{
					q2total += pickable.quantity[0];
				}

				// Space exists if a slot is empty (id 0) or holds an ingredient below its needed
				// amount, because lowest-first spending will empty at least one such slot.
				if (pickable.propID[0] == neededIds[0] && pickable.quantity[0] < neededQs[0] ||
				    pickable.propID[0] == neededIds[1] && pickable.quantity[0] < neededQs[1] || pickable.propID[0] == 0)
				{
					haveSpace = true;
				}
			}
			else if (pickable.propID[0] == neededIds[0] && pickable.quantity[0] < neededQs[0] ||
			         pickable.propID[0] == 0)
			{
				haveSpace = true;
			}
		}

		if (neededIds.Length > 1)
		{
			if (q2total < neededQs[1] || q1total < neededQs[0] || q2total < neededQs[1] && q1total < neededQs[0])
			{
				// On a shortage bttnAct stays cleared.
				return;
			}
		}
		else
		{
			if (q1total < neededQs[0])
			{
				return;
			}
		}

		bttnAct = haveSpace;
	}

	public void Craft()
	{
		done = false;
		if (neededIds.Length == 1)
		{
			q1need = neededQs[0];
			// Example: stacks of 3 and 5, need 6: the 3 stack is emptied leaving need 3, then the
			// 5 stack drops to 2.
			while (q1need > 0)
			{
				q1lowest = 999;

				foreach (Pickable pickable in slots)
				{
					if (pickable.propID[0] == neededIds[0] && pickable.quantity[0] < q1lowest)
					{
						q1lowest = pickable.quantity[0];
						slot1Lowest = pickable;
					}
				}

				if (slot1Lowest.quantity[0] > q1need)
				{
					slot1Lowest.quantity[0] -= q1need;
					q1need = 0;
				}
				else
				{
					q1need -= slot1Lowest.quantity[0];
					// Clearing id, quantity and maxStack marks the slot empty, so later passes no
					// longer match it.
					slot1Lowest.propID[0] = 0;
					slot1Lowest.quantity[0] = 0;
					slot1Lowest.maxStack[0] = 0;
				}
			}
		}
		else
		{
			q1need = neededQs[0];
			q2need = neededQs[1];
			while (q1need > 0)
			{
				q1lowest = 999;
				foreach (Pickable pickable in slots)
				{
					if (pickable.propID[0] == neededIds[0] && pickable.quantity[0] < q1lowest)
					{
						q1lowest = pickable.quantity[0];
						slot1Lowest = pickable;
					}
				}

				if (slot1Lowest.quantity[0] > q1need)
				{
					slot1Lowest.quantity[0] -= q1need;
					q1need = 0;
				}
				else
				{
					q1need -= slot1Lowest.quantity[0];
					slot1Lowest.propID[0] = 0;
					slot1Lowest.quantity[0] = 0;
					slot1Lowest.maxStack[0] = 0;
				}
			}

			while (q2need > 0)
			{
				q2lowest = 999;
				foreach (Pickable pickable in slots)
				{
					if (pickable.propID[0] == neededIds[1] && pickable.quantity[0] < q2lowest)
					{
						q2lowest = pickable.quantity[0];
						slot2Lowest = pickable;
					}
				}

				if (slot2Lowest.quantity[0] > q2need)
				{
					slot2Lowest.quantity[0] -= q2need;
					q2need = 0;
				}
				else
				{
					q2need -= slot2Lowest.quantity[0];
					slot2Lowest.propID[0] = 0;
					slot2Lowest.quantity[0] = 0;
					slot2Lowest.maxStack[0] = 0;
				}
			}
		}

		bttnAct = false;
		haveSpace = false;
		q1total = 0;
		q2total = 0;
		q1lowest = 999;
		q2lowest = 999;
		q1need = 0;
		q2need = 0;
		Check(tempToggle);
	}

	public Pickable FindLowest(int idx)
	{
		Pickable result = null;
		int lowest = 999;
		foreach (Pickable pickable in slots)
		{
			if (pickable.propID[0] == neededIds[idx] && pickable.quantity[0] < lowest)
			{
				lowest = pickable.quantity[0];
				result = pickable;
			}
		}

		return result;
	}

	public int q1lowest = 999;

	public int q2lowest = 999;
}
