/*
 * Checks, spends and produces recipe items in the player's slots. Check sets bttnAct when the
 * totals cover neededIds and neededQs and some slot can take the result. Craft takes ingredients
 * smallest stack first and adds resultQ of resultId to a matching stackable slot or the first
 * empty one. It then reruns Check with the last toggle and tells the Player singleton the craft is
 * complete. AddFish adds a result item without spending ingredients and refreshes the MyId cells.
 */
using CyneVik.Utils;
using PROJECT.Scripts;
using Raft.Enums;
using UnityEngine;
using UnityEngine.UI;

public class Crafting : MonoBehaviour
{
	public bool bttnAct;

	private bool done;

	public bool haveSpace;

	public MyId[] myIdScripts;

	public int[] neededIds;

	public int[] neededQs;

	private int q1need;

	private int q2need;

	public int q1total;

	public int q2total;

	public int resultC;

	public int resultId;

	public int resultMS;

	public int resultQ;

	private Pickable slot1Lowest;

	private Pickable slot2Lowest;

	private Pickable[] slots;

	private Toggle tempToggle;

	private void Start()
	{
		slots = SimpleSingleton<SaveLoadManager>.Instance.playerSlots.ToArray();
	}

	public void Check(Toggle toggle)
	{
		if ((bool)toggle && !toggle.isOn)
		{
			bttnAct = false;
			return;
		}

		q1total = 0;
		q2total = 0;
		// haveSpace is reset on each call, so slots freed or filled since the last check are taken
		// into account.
		haveSpace = false;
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

				// There is room for the result if a slot already holds it and it stacks (resultMS
				// over 1), if an ingredient slot below its needed amount will be emptied, or if a
				// slot is empty.
				if (pickable.propID[0] == resultId && resultMS > 1 ||
				    pickable.propID[0] == neededIds[0] && pickable.quantity[0] < neededQs[0] ||
				    pickable.propID[0] == neededIds[1] && pickable.quantity[0] < neededQs[1] || pickable.propID[0] == 0)
				{
					haveSpace = true;
				}
			}
			else if (pickable.propID[0] == resultId && resultMS > 1 ||
			         pickable.propID[0] == neededIds[0] && pickable.quantity[0] < neededQs[0] || pickable.propID[0] == 0)
			{
				haveSpace = true;
			}
		}

		if (neededIds.Length > 1)
		{
			// Either total below its need leaves bttnAct false; for example, needs of 3 and 2 with
			// totals 4 and 2 pass.
			if (q2total < neededQs[1] || q1total < neededQs[0] || q2total < neededQs[1] && q1total < neededQs[0])
			{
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
				else if (slot1Lowest.propID[0] == (int)ItemId.Axe)
				{
					slot1Lowest.propCond[0] -= 5;
					if (slot1Lowest.propCond[0] <= 0)
					{
						slot1Lowest.propID[0] = 0;
						slot1Lowest.propCond[0] = 0;
						slot1Lowest.quantity[0] = 0;
						slot1Lowest.maxStack[0] = 0;
					}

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

		// A stackable result joins the first slot already holding it, and that slot's maxStack and
		// condition are overwritten.
		foreach (Pickable pickable in slots)
		{
			if (pickable.propID[0] == resultId && resultMS > 1)
			{
				pickable.propID[0] = resultId;
				pickable.quantity[0] += resultQ;
				pickable.maxStack[0] = resultMS;
				pickable.propCond[0] = resultC;
				done = true;
				break;
			}
		}

		// Otherwise the first empty slot takes it; with no empty slot, nothing is added.
		if (!done)
		{
			foreach (Pickable pickable in slots)
			{
				if (pickable.propID[0] == 0)
				{
					pickable.propID[0] = resultId;
					pickable.quantity[0] += resultQ;
					pickable.maxStack[0] = resultMS;
					pickable.propCond[0] = resultC;
					break;
				}
			}
		}

		bttnAct = false;
		haveSpace = false;
		q1total = 0;
		q2total = 0;
		q1lowest = 99999;
		q2lowest = 99999;
		q1need = 0;
		q2need = 0;
		// Rechecking with the stored toggle updates bttnAct for the reduced stock before the
		// Player is notified.
		Check(tempToggle);
		SimpleSingleton<PROJECT.Scripts.Player>.Instance.OnCraftComplete();
	}

	/// <summary>
	/// Adds resultQ to the first resultId slot holding fewer than 10. Failing that, it puts exactly
	/// 1 in the first empty slot and shows an add message. MyId cells refresh only when something
	/// was added.
	/// </summary>
	public void AddFish()
	{
		done = false;

		foreach (Pickable pickable in slots)
		{
			if (pickable.propID[0] == resultId && pickable.quantity[0] < 10)
			{
				pickable.quantity[0] += resultQ;
				done = true;
				foreach (MyId myId in myIdScripts)
				{
					myId.SetID_in_that_cell();
				}

				break;
			}
		}

		if (done)
		{
			return;
		}

		foreach (Pickable pickable in slots)
		{
			if (pickable.propID[0] == 0)
			{
				pickable.propID[0] = resultId;
				pickable.quantity[0] = 1;
				pickable.maxStack[0] = resultMS;
				pickable.propCond[0] = resultC;
				TopMessagingInfoController.Instance.ShowMessage_AddItem(resultId, 1);
				foreach (MyId myId in myIdScripts)
				{
					myId.SetID_in_that_cell();
				}

				break;
			}
		}
	}

	/// <summary>
	/// Returns the smallest stack of neededIds[idx] below 99999, or null if none matches.
	/// </summary>
	public Pickable FindLowest(int idx)
	{
		Pickable result = null;
		int lowest = 99999;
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
