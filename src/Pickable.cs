/*
 * Runs a floating pickup that bobs on a sine wave driven by the weather manager's clock and drifts
 * toward negative x. It can be hooked and reeled toward the player, caught in a net, or pushed
 * under by sinkers and spikes. SineWave runs from Start for the object's whole life and writes h1
 * and h2 each fixed step. Floating, GoDeeper and ToSurface read h1, h2 and depth to place the
 * rigidbody. Update and the collision and trigger callbacks set the shared flags (Hooked, onRaft,
 * goDown, atNet, triggersIn) that choose which coroutine moves it. Activate recycles the object by
 * respawning it ahead of the player with new loot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CyneVik.Utils;
using PROJECT.Scripts;
using UnityEngine;

public class Pickable : MonoBehaviour
{
	/// <summary>
	/// Set when a free ResourceNet takes this object in OnTriggerEnter, and cleared by Activate,
	/// which also releases the net.
	/// </summary>
	public bool atNet;

	public Transform center;

	private bool checkCollision;

	private float distance;

	public Quaternion eulerX;

	/// <summary>
	/// Guards against starting a second Floating loop; Update clears it just before it starts
	/// GoDeeper.
	/// </summary>
	private bool floating;

	public bool goDown;

	/// <summary>
	/// Wave height sampled one unit behind the object (h1) and at the object (h2); their mean sets
	/// the height and their difference sets the tilt.
	/// </summary>
	private float h1;

	private float h2;

	private Collider[] hits;

	private Transform hook;

	private bool _hooked;

	private Hook hookScript;

	public bool init;

	private float initTimer;

	public bool isItem;

	public bool isSlot;

	public int[] maxStack;

	public Vector3 movement;

	public ResourceNet netScript;

	public bool onRaft;

	/// <summary>
	/// The howDeep value from Start; GoDeeper and ToSurface restore howDeep to it after a full net
	/// sets it to -0.5.
	/// </summary>
	private float prevHowDeep;

	public int[] propCond;

	public int[] propID;

	public int[] quantity;

	public bool randomizeHeight;

	public bool randomizeRotation;

	private Rigidbody rb;

	/// <summary>
	/// Per-object height offset: in [-0.2, 0.2] when randomizeHeight is set, otherwise -0.025.
	/// </summary>
	private float rnd;

	public bool shark;

	private float swingTemp;

	public bool taking;

	private Vector3 targetPos;

	private Vector3 thisRotation;

	/// <summary>
	/// Number of Raft triggers currently overlapped; zero means the object is clear of the raft.
	/// </summary>
	public int triggersIn;

	private bool unHooked;

	private bool up;

	private bool x;

	private float xAngle;

	private bool z;

	private float zAngle;

	/// <summary>
	/// Depth that GoDeeper sinks to; depth 1 means floating at the surface.
	/// </summary>
	public float howDeep = 0.05f;

	public float multiplier = 1f;

	public float speed = 0.01f;

	private float depth = 1f;

	/// <summary>
	/// Kept so Update can stop the running ToSurface before it starts a new one.
	/// </summary>
	private Coroutine toSurface;

	public bool Hooked
	{
		get
		{
			return _hooked;
		}
		set
		{
			MonoBehaviour.print($"Hooked  {value}");
			_hooked = value;
		}
	}

	/// <summary>
	/// Slots and items get no physics; other objects stay kinematic until SineWave checks for the
	/// raft.
	/// </summary>
	private void Awake()
	{
		if (!isSlot && !isItem)
		{
			rb = base.transform.GetComponent<Rigidbody>();
			rb.isKinematic = true;
		}
	}

	/// <summary>
	/// Rolls starting quantities by propID; case 5 and unlisted IDs keep their inspector values.
	/// For 3 and 6, Range(1,101) yields 1..100 and only 95..100 give 1, a 6% chance; for 15,
	/// 75..100 (26%) gives Range(1,3), which is 1 or 2.
	/// </summary>
	private void FillingProps()
	{
		for (int i = 0; i < propID.Length; i++)
		{
			switch (propID[i])
			{
			case 5:
				break;
			case 1:
				quantity[i] = UnityEngine.Random.Range(5, 9);
				break;
			case 2:
				quantity[i] = (SimpleSingleton<TutorialManager>.Instance.isTutor ? UnityEngine.Random.Range(0, 5) : UnityEngine.Random.Range(0, 3));
				break;
			case 3:
				quantity[i] = ((UnityEngine.Random.Range(1, 101) < 95) ? 0 : 1);
				break;
			case 4:
				quantity[i] = UnityEngine.Random.Range(5, 9);
				break;
			case 6:
				quantity[i] = ((UnityEngine.Random.Range(1, 101) < 95) ? 0 : 1);
				break;
			case 15:
				quantity[i] = ((UnityEngine.Random.Range(1, 101) >= 75) ? UnityEngine.Random.Range(1, 3) : 0);
				break;
			}
		}
	}

	private void Start()
	{
		if (!isSlot && !isItem)
		{
			prevHowDeep = howDeep;
			depth = 1f;
			StartCoroutine(SineWave());
			// The int overload excludes the upper bound, so this is 1 to 4 seconds.
			initTimer = UnityEngine.Random.Range(1, 5);
			rnd = (randomizeHeight ? ((UnityEngine.Random.value * 2f - 1f) * 0.2f) : (-0.025f));
			if (randomizeRotation)
			{
				base.transform.eulerAngles += new Vector3(0f, UnityEngine.Random.value * 360f, 0f);
			}
			thisRotation = base.transform.eulerAngles;
			FillingProps();
		}
	}

	/// <summary>
	/// Recycles the object: items are destroyed; otherwise any hook is released, the net is freed
	/// and quantities are rerolled with odds slightly different from FillingProps before the object
	/// moves near the player.
	/// </summary>
	public void Activate()
	{
		if (isItem)
		{
			UnityEngine.Object.Destroy(base.gameObject);
			return;
		}
		base.gameObject.tag = "Pickable";
		if (Hooked)
		{
			hook.parent = null;
			hook.GetComponent<MeshCollider>().enabled = true;
			hook.GetComponent<Rigidbody>().isKinematic = false;
			hook.GetComponent<Rigidbody>().freezeRotation = false;
			hook.GetComponent<LookAtTarget>().enabled = false;
		}
		if (atNet && netScript)
		{
			netScript.gotProp = false;
			netScript = null;
		}
		atNet = false;
		onRaft = false;
		for (int i = 0; i < propID.Length; i++)
		{
			switch (propID[i])
			{
			case 5:
				break;
			case 1:
				quantity[i] = UnityEngine.Random.Range(5, 9);
				break;
			case 2:
				quantity[i] = UnityEngine.Random.Range(1, 3);
				break;
			case 3:
				// Range(1,2) always returns 1, so this gives 1 with a 5% chance.
				quantity[i] = ((UnityEngine.Random.value > 0.95) ? UnityEngine.Random.Range(1, 2) : 0);
				break;
			case 4:
				quantity[i] = UnityEngine.Random.Range(5, 9);
				break;
			case 6:
				quantity[i] = ((!(UnityEngine.Random.value >= 0.95f)) ? 0 : UnityEngine.Random.Range(1, 3));
				break;
			case 15:
				quantity[i] = ((UnityEngine.Random.value >= 0.75f) ? UnityEngine.Random.Range(1, 3) : 0);
				break;
			}
		}
		// Respawns 75 to 150 units ahead on x and within 30 units on either side of the player on
		// z, at height 1.
		float spawnX = SimpleSingleton<Player>.Instance.fpsController.transform.position.x + UnityEngine.Random.Range(75f, 150f);
		float spawnZ = ((UnityEngine.Random.value >= 0.5f) ? UnityEngine.Random.Range(SimpleSingleton<Player>.Instance.fpsController.transform.position.z - 30f, SimpleSingleton<Player>.Instance.fpsController.transform.position.z) : UnityEngine.Random.Range(SimpleSingleton<Player>.Instance.fpsController.transform.position.z, SimpleSingleton<Player>.Instance.fpsController.transform.position.z + 30f));
		rb.MovePosition(new Vector3(spawnX, 1f, spawnZ));
		// A spawn point overlapping the raft sets init, so Update calls Activate again after one
		// second.
		if (!isSlot && !isItem && Physics.CheckSphere(new Vector3(spawnX, 1f, spawnZ), 1f, LayerMask.GetMask("Raft")))
		{
			initTimer = 1f;
			init = true;
		}
		taking = false;
		Hooked = false;
		rb.isKinematic = false;
	}

	public void Deactivate()
	{
		base.gameObject.SetActive(value: false);
	}

	/// <summary>
	/// Waits for the first frame to end, respawns the object if it started on the raft, then
	/// updates the tilt every fixed step.
	/// </summary>
	public IEnumerator SineWave()
	{
		yield return new WaitForEndOfFrame();
		if (!isSlot && !isItem)
		{
			if (Physics.CheckSphere(transform.position, 1f, LayerMask.GetMask("Raft")))
			{
				Activate();
			}
			else
			{
				rb.isKinematic = false;
			}
		}
		while (true)
		{
			h1 = Mathf.Sin(transform.position.x - 1f + SimpleSingleton<WeatherManager>.Instance.ioTime * 4f) * 0.2f * WeatherManager.WaveHeightMultiplyer + rnd;
			h2 = Mathf.Sin(transform.position.x + SimpleSingleton<WeatherManager>.Instance.ioTime * 4f) * 0.2f * WeatherManager.WaveHeightMultiplyer + rnd;
			// Asin of the height difference, converted to degrees, tilts the object about z. The
			// two samples can differ by at most 0.4 times WaveHeightMultiplyer, so Asin stays
			// defined only while that multiplier is at most 2.5.
			Vector3 angles = thisRotation + Vector3.forward * 57.29578f * Mathf.Asin((h2 - h1) / 1f) * multiplier;
			rb.MoveRotation(Quaternion.Euler(angles));
			// Once the object has sunk to howDeep and no raft lies within 1.5 units, it no longer
			// counts as on the raft.
			if (onRaft && depth <= howDeep && !Physics.CheckSphere(transform.position, 1.5f, LayerMask.GetMask("Raft")))
			{
				onRaft = false;
			}
			yield return new WaitForFixedUpdate();
		}
	}

	private IEnumerator Floating()
	{
		while (floating)
		{
			if (shark)
			{
				shark = false;
				Activate();
			}
			while (SimpleSingleton<WeatherManager>.Instance.pause)
			{
				yield return null;
			}
			// Example: depth 1, h1 0.1, h2 0.3 and multiplier 1 give a height of 1.2.
			float height = depth + (h1 + h2) * 0.5f * multiplier;
			if (atNet)
			{
				rb.MovePosition(new Vector3(transform.position.x, height, transform.position.z));
			}
			else if (Hooked && InputManager.GetButton("Action") && SimpleSingleton<Player>.Instance.fpsController.onRaft)
			{
				if (hookScript.death)
				{
					Hooked = false;
				}
				Vector3 floatPos = new Vector3(transform.position.x, height, transform.position.z);
				rb.isKinematic = false;
				Vector3 playerPos = new Vector3(SimpleSingleton<Player>.Instance.fpsController.transform.position.x, transform.position.y, SimpleSingleton<Player>.Instance.fpsController.transform.position.z);
				Vector3 reeledPos = Vector3.MoveTowards(floatPos, playerPos, Time.fixedDeltaTime * 2f);
				rb.MovePosition(reeledPos);
			}
			else if (Hooked && !onRaft)
			{
				if (hookScript.death)
				{
					Hooked = false;
				}
				rb.isKinematic = true;
				rb.MovePosition(new Vector3(transform.position.x - speed, height, transform.position.z));
			}
			else
			{
				rb.MovePosition(new Vector3(transform.position.x - speed, height, transform.position.z));
			}
			yield return new WaitForFixedUpdate();
		}
	}

	/// <summary>
	/// Lowers depth by 0.0025 units per second; going from 1 to 0.05 takes 380 seconds. It then
	/// speeds the drift up, resumes Floating and restores howDeep.
	/// </summary>
	private IEnumerator GoDeeper()
	{
		rb.isKinematic = true;
		speed = 0.0005f;
		while (depth > howDeep && !atNet)
		{
			depth -= 0.0025f * Time.fixedDeltaTime;
			float height = depth + (h1 + h2) * 0.5f * multiplier;
			rb.MovePosition(new Vector3(transform.position.x - speed, height, transform.position.z));
			yield return new WaitForFixedUpdate();
		}
		speed = 0.005f;
		if (!floating)
		{
			floating = true;
			StartCoroutine(Floating());
		}
		howDeep = prevHowDeep;
	}

	/// <summary>
	/// Raises depth until it passes 1. If goDown is set during the rise, it hands over to GoDeeper.
	/// </summary>
	private IEnumerator ToSurface()
	{
		speed = 0.01f;
		while (depth <= 1f && !goDown)
		{
			depth += 0.0025f * Time.fixedDeltaTime;
			yield return new WaitForFixedUpdate();
		}
		if (goDown)
		{
			StartCoroutine(GoDeeper());
		}
		if (!atNet)
		{
			onRaft = false;
			howDeep = prevHowDeep;
		}
	}

	private void Update()
	{
		if (isSlot)
		{
			return;
		}
		// Picking the object up with the player's arms recycles it.
		if (SimpleSingleton<Player>.Instance.armsAnimator.canTake && taking)
		{
			Activate();
		}
		if (isItem)
		{
			return;
		}
		if (init)
		{
			initTimer -= Time.deltaTime;
			if (initTimer <= 0f)
			{
				init = false;
				Activate();
			}
		}
		// Recycles the object once it is 50 units from the player and at local x of -50 or less.
		if (Vector3.Distance(base.transform.position, SimpleSingleton<Player>.Instance.fpsController.transform.position) >= 50f && base.transform.localPosition.x <= -50f)
		{
			Activate();
			if (!isSlot && !isItem)
			{
				rb.isKinematic = true;
			}
		}
		if (!Hooked && !onRaft)
		{
			if (!floating)
			{
				floating = true;
				StopCoroutine(Floating());
				StartCoroutine(Floating());
			}
			// At or below howDeep with no raft overlap, the object starts rising again.
			if (triggersIn == 0 && depth <= howDeep)
			{
				if (toSurface != null) StopCoroutine(toSurface);
				toSurface = StartCoroutine(ToSurface());
			}
			if (triggersIn == 0 && depth >= 1f)
			{
				rb.isKinematic = false;
			}
			return;
		}
		// A hooked object that reaches the raft drops the hook and stops.
		if (Hooked && onRaft)
		{
			hook.parent = null;
			hook.GetComponent<LookAtTarget>().enabled = false;
			hook.GetComponent<MeshCollider>().enabled = true;
			hook.GetComponent<Rigidbody>().freezeRotation = false;
			hook.GetComponent<Rigidbody>().isKinematic = false;
			rb.isKinematic = true;
			Hooked = false;
		}
		if (!Hooked && onRaft && depth >= 1f && !init)
		{
			if (floating && goDown)
			{
				floating = false;
				StopCoroutine(Floating());
				StopCoroutine(GoDeeper());
				StartCoroutine(GoDeeper());
			}
		}
		else if (!Hooked && onRaft && depth <= prevHowDeep && !init && goDown)
		{
			goDown = false;
			StopCoroutine(GoDeeper());
			StartCoroutine(GoDeeper());
		}
		// The hook line breaks at 35 units from the player.
		if (Hooked && Vector3.Distance(base.transform.position, SimpleSingleton<Player>.Instance.fpsController.transform.position) >= 35f)
		{
			MonoBehaviour.print("Unhooked");
			UnhookedPickable();
		}
		if (shark)
		{
			shark = false;
			Hooked = false;
			Activate();
		}
	}

	/// <summary>
	/// unHooked blocks re-hooking in OnCollisionEnter until the hook's collision exits.
	/// </summary>
	public void UnhookedPickable()
	{
		Hooked = false;
		unHooked = true;
		hook.SetParent(null);
		hook.GetComponent<MeshCollider>().enabled = true;
		hook.GetComponent<Rigidbody>().isKinematic = false;
		hook.GetComponent<Rigidbody>().freezeRotation = false;
		hook.GetComponent<LookAtTarget>().enabled = false;
		if (SimpleSingleton<Player>.Instance.hook)
		{
			SimpleSingleton<Player>.Instance.hook.ReturnToHand();
		}
	}

	private void OnCollisionEnter(Collision collision)
	{
		if (!unHooked && !Hooked && collision.collider.CompareTag("Hook") && !onRaft)
		{
			if (collision.collider.GetComponent<Hook>())
			{
				collision.collider.GetComponent<Hook>().hookedItem = this;
			}
			hook = collision.transform;
			hookScript = hook.GetComponent<Hook>();
			rb.freezeRotation = true;
			hook.GetComponent<Rigidbody>().isKinematic = true;
			hook.GetComponent<Rigidbody>().freezeRotation = true;
			hook.GetComponent<LookAtTarget>().enabled = true;
			hook.GetComponent<MeshCollider>().enabled = false;
			hook.SetParent(base.transform);
			hook.localPosition = center.localPosition;
			Hooked = true;
			SimpleSingleton<Player>.Instance.Stats.AddExp(1);
			rb.isKinematic = true;
			SimpleSingleton<AudioManager>.Instance.PlaySound(SimpleSingleton<AudioManager>.Instance.hookItem);
		}
		// Touching a pickable held in a net makes this object count as on the raft at depth 0.
		if (collision.collider.CompareTag("Pickable") && collision.transform.GetComponent<Pickable>().atNet)
		{
			onRaft = true;
			depth = 0f;
		}
		if (collision.collider.CompareTag("Raft"))
		{
			onRaft = true;
		}
		if (collision.transform.CompareTag("Spikes"))
		{
			// The spikes' parent yaw picks the outcome: below 100 degrees they sink the object,
			// otherwise it leaves the raft after one second.
			if (collision.transform.parent.localEulerAngles.y < 100f)
			{
				goDown = true;
				onRaft = true;
				if (depth <= prevHowDeep)
				{
					StartCoroutine(GoDeeper());
				}
			}
			else
			{
				onRaft = true;
				StartCoroutine(OutOfRaft());
			}
		}
	}

	private void OnCollisionExit(Collision collision)
	{
		if (collision.collider.CompareTag("Hook"))
		{
			unHooked = false;
		}
		if (collision.collider.CompareTag("Raft") && triggersIn == 0)
		{
			StartCoroutine(OutOfRaft());
		}
	}

	private IEnumerator OutOfRaft()
	{
		yield return new WaitForSeconds(1f);
		if (!goDown)
		{
			onRaft = false;
		}
	}

	/// <summary>
	/// Sinkers and spikes push the object under, Raft triggers are counted, and a net either
	/// catches the object or, when it is already full, sends it down to -0.5.
	/// </summary>
	private void OnTriggerEnter(Collider other)
	{
		if (!onRaft && other.CompareTag("Sinker") && depth > howDeep)
		{
			goDown = true;
			onRaft = true;
			if (depth <= prevHowDeep)
			{
				StartCoroutine(GoDeeper());
			}
		}
		if (other.CompareTag("Spikes"))
		{
			if (other.transform.parent.localEulerAngles.y < 100f)
			{
				goDown = true;
				onRaft = true;
			}
			else
			{
				onRaft = true;
				StartCoroutine(OutOfRaft());
			}
		}
		else if (other.CompareTag("Raft"))
		{
			triggersIn++;
			if (howDeep < prevHowDeep)
			{
				goDown = true;
			}
		}
		if (!other.CompareTag("Net") || atNet)
		{
			return;
		}
		netScript = other.transform.parent.GetComponent<ResourceNet>();
		if (!netScript.gotProp)
		{
			rb.isKinematic = true;
			netScript.gotProp = true;
			netScript.propScript = this;
			atNet = true;
			// Holds the caught object 0.1 below its resting depth.
			depth = prevHowDeep + 0.1f;
			// Target is the net root's x and z, shifted a fifth of a unit along its forward axis.
			targetPos = new Vector3(other.transform.parent.parent.position.x, base.transform.position.y, other.transform.parent.parent.position.z) + other.transform.parent.parent.forward / 5f;
			StartCoroutine(MoveToNet());
			return;
		}
		if (howDeep >= 0f)
		{
			onRaft = true;
		}
		goDown = true;
		howDeep = -0.5f;
	}

	/// <summary>
	/// Slides horizontally at 0.5 units per second; MoveTowards lands exactly on the target, which
	/// ends the loop.
	/// </summary>
	private IEnumerator MoveToNet()
	{
		while (transform.position != targetPos)
		{
			targetPos.y = transform.position.y;
			transform.position = Vector3.MoveTowards(transform.position, targetPos, Time.deltaTime / 2f);
			yield return new WaitForFixedUpdate();
		}
	}

	private void OnTriggerExit(Collider other)
	{
		if (other.CompareTag("Raft"))
		{
			triggersIn--;
			// Leaving the last Raft trigger clears the sink and on-raft flags.
			if (triggersIn == 0)
			{
				goDown = false;
				onRaft = false;
			}
		}
	}
}
