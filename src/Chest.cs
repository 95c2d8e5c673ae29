/*
 * Keeps a chest's slot contents in step with the save data held by the SaveLoadManager singleton,
 * and lets UI cells show those slots. LoadData finds the save entry whose pid equals chestId and
 * copies its four parallel lists into the Pickable slots by index. UpdateData copies the slots
 * back into the lists, and SaveData runs it before assigning the lists to the matching entry.
 * ChestCells takes the chest opened through the interactions script, binds each MyId cell to the
 * slot at the same index, and saves through that chest.
 */
using System.Collections.Generic;
using PROJECT.Scripts;
using UnityEngine;
using CyneVik.Utils;

public class Chest : MonoBehaviour {
	
	public int chestId;
	/// <summary>
	/// Parallel lists: index i of conds, IDs, quants and stacks all belong to slots[i], so each
	/// needs at least as many elements as slots has.
	/// </summary>
	public List<int> conds;
	public List<int> IDs;
	public List<int> quants;
	public List<int> stacks;
	public List<Pickable> slots;

	public void LoadData ()
    {
		foreach(var chest in SimpleSingleton<SaveLoadManager>.Instance.SavingData.chests)
        {
			if(chest.pid == chestId)
            {
				IDs = chest.IDs;
				conds = chest.conds;
				quants = chest.quants;
				stacks = chest.stacks;

				// Only element 0 of each slot array is set, and i follows slot order, so slot
				// order must match the saved list order.
				int i = 0;
				foreach (var slot in slots)
				{
					slot.propID[0] = IDs[i];
					slot.propCond[0] = conds[i];
					slot.quantity[0] = quants[i];
					slot.maxStack[0] = stacks[i];
					i++;
				}

				// Stops at the first entry with a matching pid, so any later entry with the same
				// pid is ignored.
				break;
			}
        }
    }

    public void UpdateData ()
    {
		// The lists must already exist with at least slots.Count elements, for example after
		// LoadData, or the indexing throws.
		int i = 0;
        foreach (var slot in slots)
        {
            IDs [i] = slot.propID [0];
            conds [i] = slot.propCond [0];
            quants [i] = slot.quantity [0];
            stacks [i] = slot.maxStack [0];
			i++;
        }
    }

    public bool HasInChest (int itemID)
    {
        // Scans the saved IDs list rather than the live slots, so it reflects the last LoadData or
        // UpdateData.
        foreach (var id in IDs)
        {
            if(id == itemID)
            {
                return true;
            }
        }

        return false;
    }

    public void SaveData ()
    {
        // Refreshes the lists from the slots first; no entry is added when no pid matches.
        UpdateData ();
        for (int i = 0; i < SimpleSingleton<SaveLoadManager>.Instance.SavingData.chests.Count; i++) {
            if (SimpleSingleton<SaveLoadManager>.Instance.SavingData.chests [i].pid == chestId) {
                SimpleSingleton<SaveLoadManager>.Instance.SavingData.chests[i].IDs = IDs;
                SimpleSingleton<SaveLoadManager>.Instance.SavingData.chests[i].conds = conds;
                SimpleSingleton<SaveLoadManager>.Instance.SavingData.chests[i].quants = quants;
                SimpleSingleton<SaveLoadManager>.Instance.SavingData.chests[i].stacks = stacks;
            }
        }
    }
}
public class ChestCells : MonoBehaviour {

    public PROJECT.Scripts.Interactions actionsScript;
    /// <summary>
    /// Assigned only in OpenChest, so SaveData fails with a NullReferenceException if called before
    /// it.
    /// </summary>
    Chest chest;
    public MyId[] myIdScripts;

    public void OpenChest ()
    {
        chest = actionsScript.OpenedChest;

        if(chest != null)
        {
            for (int i = 0; i < myIdScripts.Length; i++)
            {
                // Cell i gets slot i, so the chest needs at least as many slots as there are
                // cells.
                myIdScripts[i].slot = chest.slots[i];
                myIdScripts[i].enabled = true;
            }
        }

        // Runs even when no chest is open, refreshing cells with whatever slots they already hold.
        MyIdEnable ();
    }

    public void MyIdEnable ()
    {
        foreach (var i in myIdScripts)
        {
            i.enabled = true;
            i.SetID_in_that_cell ();
        }
    }

    public void SaveData ()
    {
        chest.SaveData ();
    }
}
