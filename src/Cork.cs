/*
 * Drives a fishing float after it is cast. Once it hits water it bobs on a two-sample sine swell
 * and waits a rolled number of seconds, then plays a bite in which it dips and rises while the rod
 * animation follows. Any horizontal mouse movement during a bite hooks the fish; from then on,
 * each physics step runs a tug-of-war between the rod and a fish swimming left and right, and the
 * catch zone sits at the landing point. The coroutines hand off through shared flags:
 * OnCollisionEnter starts WaitForFish and SineWave, WaitForFish raises startFishAttack, Update
 * starts FishAttack, and FishAttack either restarts the wait or starts AngryFish. ResetCork
 * returns the cork to the rod.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FMODUnity;
using CyneVik;
using CyneVik.Utils;
using PROJECT.Scripts;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class Cork : MonoBehaviour
{
    private FishingRod FishingRod => SimpleSingleton<Player>.Instance.fishingRod;
    private FishCatchZone CatchZone => SimpleSingleton<Player>.Instance.fishCatchZone;
    [Header("Cached variables")]
    public Rigidbody cachedRigidbody;
    public Transform corkTop;
    public SpringJoint joint;
    public GameObject activeWaves;
    private float angle;
    public bool angryFish;
    private float angryFishTimer;
    private float animTime;
    private bool corkDown;
    /// <summary>
    /// Landing point recorded on water contact. The catch zone is placed here, and MoveCork offsets
    /// the hooked cork from it.
    /// </summary>
    public Vector3 corkPos;
    private bool corkUp;
    /// <summary>
    /// Sideways offset of the hooked cork, kept in -1..1. MoveCork turns it into up to 3 units
    /// along the camera's right.
    /// </summary>
    public float corkX;
    public GameObject fish_1;
    public GameObject fish_2;
    private float fishAttackTimer;
    private float fishAttackWaitTimer;
    public FishingZone fishZone;
    [HideInInspector] public bool isFreeFromRod;

    [EventRef]
    public string FMODEvent_splash;
	
    private FMOD.Studio.EventInstance FMODEventInstance_splash;
    public bool gotFish;
    public GameObject idleWaves;
    private ParticleSystem ps;
    public bool randomizeHeight;
    public bool randomizeRotation;
    private float rnd;
    [HideInInspector] public bool onWater;
    /// <summary>
    /// Rod aim in the same -1..1 range as corkX, passed to FishingRod.MoveRod each fight step.
    /// </summary>
    public float rodX;
    public float ropeLength;
    public GameObject splash;
    public bool startFishAttack;
    private Vector3 thisLocalPosition;
    private Vector3 thisRotation;
    private Vector3 thisTransformPosition;
    private float time;
    /// <summary>
    /// Shared by two phases. In SineWave it is the rope slack beyond joint.maxDistance; while
    /// hooked it is the fish's pull, clamped to -1..1 after the first step.
    /// </summary>
    private float xMove;
    /// <summary>
    /// Vertical dip offset added to the wave height. A new dip cycle begins only when it is exactly
    /// 0.
    /// </summary>
    private float yMove;
    private float yMovePrev;

    private Vector3 corkInitPos;
    private Vector3 corkInitRotation;

    [Space(20f)] public float sensetivity = 1f;

    /// <summary>
    /// Sign of the fish's swim. GetMove sets it to the rod's side when the rod hits a limit and may
    /// flip it at random.
    /// </summary>
    private float fishDirection = -1f;
    [SerializeField] private float fishDirectionChangeSpeed = 1f;
    [SerializeField, Range(0f, 1f)] private float fishRandomizeDirection = 0.1f;
    [SerializeField] private float fishSpeed = 1f;
    public float multiplier = 1f;
    public float springFactor = 0.05f;
    public float springTreshold = 1f;

    private void Start()
    {
        ps = activeWaves.GetComponent<ParticleSystem>();

        // Local pose under the rod's cork parent, restored by ResetCork.
        corkInitPos = transform.localPosition;
        corkInitRotation = transform.localEulerAngles;
    }

    public void ResetCork()
    {
        onWater = false;
        isFreeFromRod = false;
        angryFish = false;
        gotFish = false;
        startFishAttack = false;
        idleWaves.SetActive(false);
        activeWaves.SetActive(false);
        splash.SetActive(false);
        fish_1.SetActive(false);
        fish_2.SetActive(false);
        // Reattached and made kinematic so the rod carries it again. StopAllCoroutines ends any
        // wave, wait or fight loop still running.
        transform.SetParent(FishingRod.corkParent);
        cachedRigidbody.isKinematic = true;
        transform.localPosition = corkInitPos;
        transform.localEulerAngles = corkInitRotation;
        StopAllCoroutines();
    }

    private void Update()
    {
        // The two checks of startFishAttack run in order: this one starts the bite and the next
        // clears the flag, so each raised flag starts one bite. Freezing the rod animator lets
        // FishAttack pose it by normalized time.
        if (startFishAttack)
        {
            FishingRod.cachedAnimator.speed = 0;
            gotFish = true;

            fishAttackTimer = Random.Range(1f, 3f);

            StartCoroutine(FishAttack());
        }

        if (startFishAttack)
        {
            startFishAttack = false;

            if (idleWaves.activeInHierarchy) idleWaves.SetActive(false);

            if (!activeWaves.activeInHierarchy)
            {
                // Rewinding and prewarming the looping particles makes the waves appear at full
                // strength.
                activeWaves.GetComponent<ParticleSystem>().time = 0f;
                activeWaves.SetActive(true);

                var ma = ps.main;
                ma.loop = true;
                ma.prewarm = true;
            }
        }
        else if (!gotFish && !angryFish)
        {
            // Between bites, the idle ripples show only after the cork has landed.
            if (!idleWaves.activeInHierarchy && onWater) idleWaves.SetActive(true);

            if (activeWaves.activeInHierarchy) StartCoroutine(StopWaves());

            splash.SetActive(false);
        }

        // The catch zone follows the angry state each frame, and GetMove does nothing while the
        // zone is inactive.
        if (angryFish)
        {
            CatchZone.gameObject.SetActive(true);
            CatchZone.transform.position = corkPos;
        }
        else
            CatchZone.gameObject.SetActive(false);
    }

    private IEnumerator StopWaves()
    {
        // Ending the loop first lets the current particles fade before the object is hidden 2
        // seconds later.
        activeWaves.GetComponent<ParticleSystem>().loop = false;
        yield return new WaitForSeconds(2f);
        activeWaves.SetActive(false);
    }

    public void CorkFloat()
    {
        // Height offset for the float: a random value in -0.2..0.2, or -0.025 when not randomized.
        rnd = randomizeHeight ? (Random.value * 2 - 1) * 0.2f : -0.025f;
        thisLocalPosition = transform.localPosition;
        // Both fields start at the landing position. thisTransformPosition.x stays fixed as the
        // phase of the swell, while thisLocalPosition drifts toward the rod.
        thisTransformPosition = thisLocalPosition;

        if (randomizeRotation)
            transform.eulerAngles =
                transform.localEulerAngles + new Vector3(0f, Random.value * 360f, 0f);

        thisRotation = transform.localEulerAngles;
        StartCoroutine(SineWave());
    }

    private IEnumerator WaitForFish()
    {
        // Counts down by one per real second, so a 7.4 wait ticks 7.4, 6.4, ... and ends at -0.6
        // after 8 seconds. Update reads the raised flag on a later frame.
        while (fishAttackWaitTimer > 0f)
        {
            fishAttackWaitTimer--;
            yield return new WaitForSecondsRealtime(1);
        }

        if (fishAttackWaitTimer <= 0f)
        {
            startFishAttack = true;
        }
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }

    private IEnumerator SineWave()
    {
        var delay = new WaitForFixedUpdate();
        // Runs each physics step only while isFreeFromRod holds.
        while (isFreeFromRod)
        {
            // Two swell samples one radian apart: their mean sets the height and their difference
            // sets the tilt.
            var a = Mathf.Sin(thisTransformPosition.x - 1 + SimpleSingleton<WeatherManager>.Instance.ioTime * 4f) *
                    0.2f *
                    WeatherManager.WaveHeightMultiplyer +
                    rnd;
            var b = Mathf.Sin(thisTransformPosition.x + SimpleSingleton<WeatherManager>.Instance.ioTime * 4f) *
                    0.2f *
                    WeatherManager.WaveHeightMultiplyer +
                    rnd;
            ropeLength = Vector3.Distance(corkTop.position, FishingRod.transform.position);

            // Slack beyond the joint length; for example, rope 6 and max 5 give xMove 1. It scales
            // the pull toward the rod below.
            if (ropeLength > joint.maxDistance)
                xMove = ropeLength - joint.maxDistance;
            else
                xMove = 0f;

            if (!FishingRod.fishing)
                FishingRod.fishing = true;

            transform.position = thisLocalPosition + new Vector3(0f, (a + b) * 0.5f + yMove, 0f) * multiplier;
            // The base point eases toward a point offset by the rod-to-cork gap times xMove, at 2
            // times deltaTime, so with no slack it does not drift.
            thisLocalPosition = Vector3.Lerp(
                thisLocalPosition,
                thisLocalPosition + new Vector3((FishingRod.transform.position.x - transform.position.x) * xMove,
                    0f,
                    (FishingRod.transform.position.z - transform.position.z) * xMove),
                2f * Time.deltaTime
            );
            // Asin of the height difference between the two samples gives the roll in degrees. |b
            // - a| is at most 0.4 times WaveHeightMultiplyer.
            transform.eulerAngles = thisRotation + new Vector3(0f, 0f,
                Mathf.Rad2Deg * Mathf.Asin((b - a) / 1f) * multiplier);

            yield return delay;
        }
    }

    private IEnumerator FishAttack()
    {
        while (gotFish)
        {
            // A strike ends only once the cork is back at rest; the next wait is then rolled at 3
            // to 15 seconds, and it starts once the loop ends.
            if (fishAttackTimer <= 0f && yMove == 0f)
            {
                fishAttackWaitTimer = Random.Range(3f, 15f);
                gotFish = false;
            }

            // A new dip starts whenever the cork is back at exactly 0: the splash turns on, a
            // target is rolled between 0.1 and -0.15, and a speed divisor of 2 to 4 is chosen.
            if (yMove == 0f)
            {
                splash.SetActive(true);
                corkUp = false;
                corkDown = true;
                yMovePrev = Random.Range(0.1f, -0.15f);
                time = Random.Range(2f, 4f);
            }

            if (corkDown)
            {
                // The lerp step is deltaTime / time * 100; for example, 0.02 / 2.5 * 100 = 0.8 of
                // the remaining gap per step. The snap makes yMove equal the target so the rise
                // can begin.
                yMove = Mathf.Lerp(yMove, yMovePrev, Time.deltaTime / time * 100);
                if (yMove <= yMovePrev + 0.0001f) yMove = yMovePrev;
            }

            if (yMove == yMovePrev)
            {
                corkDown = false;
                corkUp = true;
            }

            // The rise moves back to 0 at one unit per second of deltaTime, and reaching exactly 0
            // triggers the next dip.
            if (corkUp)
                yMove = Mathf.MoveTowards(yMove, 0f, Time.deltaTime);

            // The rod's 'to left' state is posed at normalized time -yMove, so a dip to -0.15
            // bends it to 0.15.
            FishingRod.cachedAnimator.Play("to left", 0, -yMove);

            // Any horizontal mouse input during the bite hooks the fish. The rope length is frozen
            // at the current distance, xMove starts at -3 as a strong first pull, and AngryFish
            // takes over each physics step.
            if (InputManager.GetAxis("Mouse X") != 0f)
            {
                gotFish = false;
                isFreeFromRod = false;
                xMove = -3f;
                ropeLength = joint.maxDistance = Vector3.Distance(corkTop.position, FishingRod.transform.position);
                animTime = FishingRod.cachedAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime;
                thisTransformPosition = transform.position;
                idleWaves.SetActive(false);
                activeWaves.SetActive(true);
                angryFish = true;
                StartCoroutine(AngryFish());
            }

            // Subtracted per iteration rather than by elapsed time, so a 2 second timer lasts 100
            // iterations.
            fishAttackTimer -= 0.02f;

            yield return new WaitForFixedUpdate();
        }

        // A bite that ended without a hook starts the next wait.
        if (!angryFish) StartCoroutine(WaitForFish());
    }

    private void GetMove()
    {
        if (!CatchZone.gameObject.activeSelf) return;
        // Mouse input scaled by sensitivity and by fixedDeltaTime / deltaTime.
        var axis = InputManager.GetAxis("Mouse X") * sensetivity * (Time.fixedDeltaTime / Time.deltaTime);

        // Same dip cycle as FishAttack, with a slower divisor of 3 to 5.
        if (yMove == 0f)
        {
            corkUp = false;
            corkDown = true;
            yMovePrev = Random.Range(0.1f, -0.15f);
            time = Random.Range(3f, 5f);
        }

        if (corkDown)
        {
            yMove = Mathf.Lerp(yMove, yMovePrev, Time.deltaTime / time * 100);
            if (yMove <= yMovePrev + 0.0001f) yMove = yMovePrev;
        }

        if (yMove == yMovePrev)
        {
            corkDown = false;
            corkUp = true;
        }

        if (corkUp)
            yMove = Mathf.MoveTowards(yMove, 0f, Time.deltaTime);

        // Rod and cork tug. corkX moves by the fish's pull and eases toward rodX; when the two are
        // more than 0.5 apart, the rod is also dragged toward the cork.
        rodX = Mathf.Clamp(rodX + axis, -1f, 1f);
        corkX += xMove * fishSpeed * Time.fixedDeltaTime;
        corkX = Mathf.Clamp(corkX + (rodX - corkX) * Time.fixedDeltaTime, -1, 1f);

        if (Mathf.Abs(rodX - corkX) > 0.5f)
        {
            rodX = Mathf.Clamp(rodX + (corkX - rodX) * Time.fixedDeltaTime, -1, 1f);
        }

        // Reaching either rod limit sets the swim to that side; for example, rodX -1 gives
        // fishDirection -1.
        if (Mathf.Abs(rodX) == 1f) fishDirection = rodX;

        // Each step flips the direction with probability fishRandomizeDirection.
        if (UnityEngine.Random.value > 1f - fishRandomizeDirection)
        {
            fishDirection = -fishDirection;
        }

        // Example: xMove -3, fishDirection -1 and change speed 1 give clamp(-2) = -1.
        xMove = Mathf.Clamp(xMove - fishDirection * fishDirectionChangeSpeed, -1f, 1f);

        // The rod bends only past springTreshold. A gap of 1.5, threshold 1 and factor 0.05 give
        // 0.025, and then half the dip is subtracted.
        animTime = Mathf.Max(0f, Mathf.Abs(rodX - corkX) - springTreshold) * springFactor;
        FishingRod.cachedAnimator.Play("to left", 0, animTime - yMove / 2);
        FishingRod.MoveRod(rodX);

        MoveCork();
    }

    private void MoveCork()
    {
        var a = Mathf.Sin(thisTransformPosition.x - 1 + SimpleSingleton<WeatherManager>.Instance.ioTime * 4f) * 0.2f *
                WeatherManager.WaveHeightMultiplyer + rnd;
        var b = Mathf.Sin(thisTransformPosition.x + SimpleSingleton<WeatherManager>.Instance.ioTime * 4f) * 0.2f *
                WeatherManager.WaveHeightMultiplyer + rnd;
        // A corkX of ±1 puts the cork 3 units along the camera's right from corkPos.
        transform.position = corkPos +
                             Camera.main.transform.right * corkX * 3 +
                             new Vector3(0, (a + b) * 0.5f + yMove, 0) * multiplier;
    }

    private IEnumerator AngryFish()
    {
        // Runs until StopAllCoroutines is called from ResetCork or OnDisable.
        while (true)
        {
            GetMove();
            yield return new WaitForFixedUpdate();
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Only a water contact while isFreeFromRod holds starts the float.
        if (collision.transform.CompareTag("Water") && isFreeFromRod)
        {
            RuntimeManager.PlayOneShot(FMODEvent_splash, transform.position);
            onWater = true;
            // The landing point becomes the anchor for both the catch zone and the float. rodX
            // picks up the rod's current angle so the fight starts from it.
            corkPos = thisLocalPosition = transform.position;
            corkX = 0f;
            rodX = FishingRod.GetAngle();
            transform.eulerAngles = SimpleSingleton<Player>.Instance.fpsController.transform.localEulerAngles;
            thisRotation = transform.eulerAngles;
            cachedRigidbody.isKinematic = true;
            // Rope length is fixed at the landing distance, so slack in SineWave is measured from
            // it.
            joint.maxDistance = Vector3.Distance(corkTop.position, FishingRod.transform.position);
            idleWaves.SetActive(true);
            fishAttackWaitTimer = Random.Range(3f, 15f);
            fishZone.OnCorkCollisionWater();

            // OnCorkCollisionWater has just set this color to colorGreen, so the wait begins here.
            if (fishZone.sr.color == fishZone.colorGreen) StartCoroutine(WaitForFish());

            CorkFloat();
        }
    }
}
