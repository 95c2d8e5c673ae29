/*
 * Decides every frame whether a placement phantom may be built where it stands, and shows the
 * result. Trigger callbacks and OverlapBox tests set intersected; the tests are picked by the
 * phantom's object name and its isFloor, isBed, isPalmbox and isCeil flags. Check sets gotRes from
 * the ingredient totals in the player's slots. Update then tints the phantom's renderers green or
 * red, sets canBuild on the player's Interactions component and toggles the cannot-build button.
 * Build spends the ingredients smallest stack first.
 */
using CyneVik.Utils;
using PROJECT.Scripts;
using UnityEngine;
using UnityEngine.UI;

public class CheckFreeSpace : MonoBehaviour
{
	private Pickable[] _slots;
	public bool bttnAct;

	private Interactions builder;

	private bool check;

	private bool done;

	private bool gotRes;

	public bool haveSpace;

	public bool intersected;

	public bool isBed;

	public bool isCeil;

	public bool isFloor;

	public bool isPalmbox;

	public int[] neededIds;

	public int[] neededQs;

	public float obX = 0.5f;

	public float obY = 0.5f;

	public float obZ = 1f;

	public PhantomScript phantomScript;

	private int q1need;

	public int q1total;

	private int q2need;

	public int q2total;

	private Pickable slot1Lowest;

	private Pickable slot2Lowest;

	private Collider tempCol;

	private Toggle tempToggle;

	public GameObject buttonCanBuild => SimpleSingleton<BaseUIManager>.Instance.canBuilding;

	public GameObject buttonCantBuild => SimpleSingleton<BaseUIManager>.Instance.canNotBuilding;

	/// <summary>
	/// Filled from SaveLoadManager on first read and reused afterwards.
	/// </summary>
	private Pickable[] slots
	{
		get
		{
			if (_slots == null)
			{
				_slots = SimpleSingleton<SaveLoadManager>.Instance.playerSlots.ToArray();
			}
			return _slots;
		}
	}

	private void Start()
	{
		builder = GameObject.FindGameObjectWithTag("Player").GetComponent<Interactions>();
	}

	/// <summary>
	/// Each enable starts red and resets check, so the first Update afterwards only arms check and
	/// leaves canBuild alone.
	/// </summary>
	private void OnEnable()
	{
		foreach (MeshRenderer meshRenderer in phantomScript.renderers)
		{
			if (!meshRenderer.enabled)
			{
				meshRenderer.enabled = true;
			}
			meshRenderer.material.color = new Vector4(1f, 0f, 0f, 0.39215f);
		}
		check = false;
		intersected = false;
	}

	/// <summary>
	/// Hiding the renderers and clearing canBuild means a hidden phantom never leaves canBuild set.
	/// </summary>
	private void OnDisable()
	{
		foreach (MeshRenderer meshRenderer in phantomScript.renderers)
		{
			if (meshRenderer.enabled)
			{
				meshRenderer.enabled = false;
			}
		}
		builder.canBuild = false;
	}

	private void OnTriggerEnter(Collider collision)
	{
		// Ceiling and palm-box phantoms rely only on their Update box tests; any other phantom is
		// blocked by any trigger contact except Water or Raft colliders.
		if (!isCeil && !isPalmbox && !collision.CompareTag("Water") && !collision.CompareTag("Raft"))
		{
			intersected = true;
		}

		// By name: a wall phantom may overlap thorns, while a net phantom may not.
		if (this.name == "wallPhantom" && collision.name == "thorns")
		{
			intersected = false;
		}

		if (this.name == "netPhantom" && collision.name == "thorns")
		{
			intersected = true;
		}
	}

	private void OnDrawGizmos()
	{
		if (isCeil)
		{
			Gizmos.color = Color.blue;
			Gizmos.DrawCube(transform.position, new Vector3(1.01f, 0.05f, 1.01f));
		}
	}

	private void Update()
	{
		// These rotation and height locks are reapplied every frame.
		if (this.name == "ragSmallPhantom")
		{
			transform.localEulerAngles = new Vector3(90f, 0f, 0f);
		}

		if (this.name == "planksPhantom")
		{
			transform.localPosition = new Vector3(transform.localPosition.x, 0f, transform.localPosition.z);
			transform.localEulerAngles = new Vector3(0f, 0f, 0f);
		}

		// Walls, doors and windows overwrite intersected from a 0.2 by 2.5 by 2 box rising from
		// the phantom's base; only a collider named bed blocks them.
		if (this.name == "wallPhantom" || this.name == "doorPhantom" || this.name == "windowPhantom")
		{
			transform.localEulerAngles = new Vector3(0f, transform.localEulerAngles.y, 0f);
			Collider[] array = Physics.OverlapBox(
				new Vector3(transform.position.x, transform.position.y + 1.25f, transform.position.z),
				new Vector3(0.1f, 1.25f, 1f), transform.rotation);
			int bedCount = 0;
			foreach (Collider hit in array)
			{
				if (hit.name == "bed")
				{
					bedCount++;
				}
			}

			intersected = bedCount > 0;
		}

		// Check runs before the shape tests because the floor, bed, palm-box and ceiling tests
		// read gotRes.
		Check();
		if (isFloor)
		{
			// Thorns or web inside the tile's 1 by 0.1 by 1 box block a floor, and without
			// resources any hit blocks it.
			Collider[] array = Physics.OverlapBox(transform.position, new Vector3(0.5f, 0.05f, 0.5f));
			foreach (Collider hit in array)
			{
				if (hit.name == "thorns" || hit.name == "web" || !gotRes)
				{
					intersected = true;
				}
			}
		}

		if (isBed)
		{
			// Bed rule: exactly two Floor or Ceil clones in the box, no collider outside the
			// ignore list, and resources. For example, two floor pieces plus planks pass, and one
			// floor piece fails.
			Collider[] array = Physics.OverlapBox(
				new Vector3(transform.position.x, transform.position.y + 0.485f, transform.position.z),
				new Vector3(obX, obY, obZ), transform.rotation);
			int supportCount = 0;
			int obstacleCount = 0;
			foreach (Collider hit in array)
			{
				// (bool)hit is Unity's destroyed-object test; a destroyed hit counts as neither
				// support nor obstacle.
				if ((bool)hit)
				{
					if (hit.name == "Floor(Clone)" || hit.name == "Ceil(Clone)")
					{
						supportCount++;
						continue;
					}
				}

				if (!((!hit) || hit.name == "planks" || hit.name == "SpikesBlocker" || hit.name == "PropsSinker" ||
				      hit.name == "CharBlocker" || hit.name == "SharkSinker" || hit.name == "Trigger" ||
				      hit.name == "bedPhantom" || hit.name == "Jumper"))
				{
					obstacleCount++;
				}
			}

			if (supportCount == 2 && obstacleCount == 0 && gotRes)
			{
				intersected = false;
			}
			else
			{
				intersected = true;
			}
		}

		if (isPalmbox)
		{
			// The palm box needs a clear 1 by 2 by 1 box from 0.5 to 2.5 above its origin; any
			// collider except the palm-box phantom blocks it.
			Collider[] array = Physics.OverlapBox(
				new Vector3(transform.position.x, transform.position.y + 1.5f, transform.position.z),
				new Vector3(0.5f, 1f, 0.5f));
			foreach (Collider hit in array)
			{
				if (hit.name != "palmboxPhantom" || !gotRes)
				{
					intersected = true;
				}
			}
		}

		if (isCeil)
		{
			// Half extents of 1.01 count colliders reaching just past a 2 by 2 square around the
			// ceiling.
			Collider[] array = Physics.OverlapBox(transform.position, new Vector3(1.01f, 0.05f, 1.01f));
			int columnCount = 0;
			int wallCount = 0;
			int ceilCount = 0;
			int doorCount = 0;
			int windowCount = 0;
			int palmBoxCount = 0;
			int floorCount = 0;
			foreach (Collider hit in array)
			{
				if (hit.name == "Floor(Clone)")
				{
					floorCount++;
				}

				if (hit.name == "Column(Clone)")
				{
					columnCount++;
				}

				if (hit.name == "Wall(Clone)")
				{
					wallCount++;
				}

				if (hit.name == "Ceil(Clone)")
				{
					ceilCount++;
				}

				if (hit.name == "Door(Clone)")
				{
					doorCount++;
				}

				if (hit.name == "Window(Clone)")
				{
					windowCount++;
				}

				if (hit.name == "PalmBox(Clone)")
				{
					palmBoxCount++;
				}
			}

			// A ceiling passes with no palm box nearby and a column, wall, door, window or floor
			// under it, or more than two ceilings around it; for example, three ceiling clones
			// alone pass.
			if (palmBoxCount == 0 &&
			    (columnCount > 0 || wallCount > 0 || doorCount > 0 || windowCount > 0 || ceilCount > 2 || floorCount > 0) && gotRes)
			{
				intersected = false;
			}
			else
			{
				intersected = true;
			}
		}

		// Missing ingredients override every shape test.
		if (!gotRes)
		{
			intersected = true;
		}

		// check is false only on the first frame after enabling, so colours and canBuild change
		// from the second Update on.
		if (check)
		{
			foreach (MeshRenderer meshRenderer in phantomScript.renderers)
			{
				if (!meshRenderer.enabled)
				{
					meshRenderer.enabled = true;
				}
			}

			if (intersected)
			{
				foreach (MeshRenderer meshRenderer in phantomScript.renderers)
				{
					meshRenderer.material.color = new Vector4(1f, 0f, 0f, 0.39215f);
				}

				builder.canBuild = false;
				buttonCantBuild.SetActive(true);
			}
			else
			{
				foreach (MeshRenderer meshRenderer in phantomScript.renderers)
				{
					meshRenderer.material.color = new Vector4(0f, 1f, 0f, 0.39215f);
				}

				builder.canBuild = true;
				buttonCantBuild.SetActive(false);
			}
		}
		else
		{
			check = true;
		}
	}

	/// <summary>
	/// bttnAct here depends only on the ingredient totals, and gotRes records the same result for
	/// Update.
	/// </summary>
	public void Check()
	{
		q1total = 0;
		q2total = 0;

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
			// Either total short fails; for example, a recipe of 4 and 2 with totals 5 and 1 fails
			// on the second id.
			if (q2total < neededQs[1] || q1total < neededQs[0] || q2total < neededQs[1] && q1total < neededQs[0])
			{
				gotRes = false;
				bttnAct = false;
				return;
			}

			gotRes = true;
		}
		else
		{
			if (q1total < neededQs[0])
			{
				gotRes = false;
				bttnAct = false;
				return;
			}

			gotRes = true;
		}

		bttnAct = true;
	}

	/// <summary>
	/// Spends neededQs from the smallest matching stacks first, as in the crafting scripts; it
	/// places nothing itself.
	/// </summary>
	public void Build()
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

		q1lowest = 999;
		q2lowest = 999;
	}

	/// <summary>
	/// Any trigger exit clears intersected for every phantom except ceilings, whose state comes
	/// from Update alone.
	/// </summary>
	private void OnTriggerExit(Collider other)
	{
		if (!isCeil)
		{
			intersected = false;
		}
	}

	public int q1lowest = 999;

	public int q2lowest = 999;
}
