/*
 * Runs a grappling hook that the player throws from the raft and reels back. Holding Action
 * charges force while the camera faces neither the raft nor a blocking layer close by. Releasing
 * above 2 plays the throw, and a quarter second later the hook is unparented and launched as a
 * physics body toward hookTarget. While the hook is out, holding Action turns the camera toward it
 * and pulls handFinder back with impulses. When the hook comes back within 1.5 units of the hand
 * it wears the item and returns; touching the raft or spikes returns it at once. A line renderer
 * redraws the rope each frame and the arm animator flags follow each phase.
 */
using PROJECT.Scripts;
using FMODUnity;
using CyneVik;
using CyneVik.Utils;
using UnityEngine;


public class Hook : MonoBehaviour
{
    /// <summary>
    /// All player references are looked up through the singleton on every access.
    /// </summary>
    private Camera FpsCamera => SimpleSingleton<PROJECT.Scripts.Player>.Instance.fpsCamera;
    private UnityStandardAssets.Characters.FirstPerson.FirstPersonController FpsController =>
        SimpleSingleton<PROJECT.Scripts.Player>.Instance.fpsController;
    private ArmsAnimator ArmsAnimator => SimpleSingleton<PROJECT.Scripts.Player>.Instance.armsAnimator;
    public ActiveItem activeSlot;

    public bool death;

    private bool disable;
    [EventRef]
    public string FMODEvent_hook;
    private FMOD.Studio.EventInstance FMODEventInstance_hook;
    /// <summary>
    /// Charge built while Action is held: rises 10 per second, stops once it reaches 10, and scales
    /// the launch impulse.
    /// </summary>
    private float force;
    public Transform hand;
    public Transform handFinder;

    /// <summary>
    /// Cleared by ResetHook; when either is true the rope is drawn through ropePosR or ropePosL.
    /// </summary>
    public bool handL;
    public bool handR;

    public Transform hookTarget;

    public LineRenderer lr;

    public Material matInHand;
    public Material matOffHand;
    private bool inOutterCenter;

    /// <summary>
    /// Armed by a fresh Action press with the hook in hand; cleared when the launch fires or a
    /// short tap cancels.
    /// </summary>
    public bool rdy2go;
    public Transform ropePosL;
    public Transform ropePosR;
    public Transform ropePosZ;
    /// <summary>
    /// Delay between release and launch so the throw animation can play first; the launch fires
    /// once it falls below 0.
    /// </summary>
    private float throwTimer;
    private Vector3 vel;
    private Quaternion initRotation;
    private MeshCollider meshCollider;
    private Rigidbody cachedRB;
    private LookAtTarget lookAt;
    private MeshRenderer meshRenderer;

    /// <summary>
    /// Released by ReturnToHand, which clears its Hooked flag.
    /// </summary>
    [HideInInspector] public Pickable hookedItem;

    private void Awake()
    {
        FMODEventInstance_hook = FMODUnity.RuntimeManager.CreateInstance(FMODEvent_hook);
        meshRenderer = GetComponent<MeshRenderer>();
        lookAt = GetComponent<LookAtTarget>();
        cachedRB = GetComponent<Rigidbody>();
        meshCollider = GetComponent<MeshCollider>();
        // Kept so ReturnToHand can restore the in-hand pose after free flight has changed the
        // rotation.
        initRotation = transform.localRotation;
    }

    /// <summary>
    /// Puts the arms in the hook pose and draws a straight two-point rope from handFinder to
    /// ropePosZ.
    /// </summary>
    private void OnEnable()
    {
        ArmsAnimator.anim.SetBool("Idle", false);
        ArmsAnimator.anim.SetBool("Hook", true);
        lr.positionCount = 2;
        lr.SetPosition(1, ropePosZ.position);
        lr.SetPosition(0, handFinder.position);
        handFinder.gameObject.SetActive(true);
        lr.enabled = true;
    }

    /// <summary>
    /// handFinder and the rope are shown only while the hook is enabled.
    /// </summary>
    private void OnDisable()
    {
        handFinder.gameObject.SetActive(false);
        lr.enabled = false;
    }

    private void OnDestroy()
    {
        // The throw sound instance made in Awake goes with the hook.
        FMODEventInstance_hook.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        FMODEventInstance_hook.release();
    }

    /// <summary>
    /// Returns the state flags to in-hand and moves handFinder to the player, then redraws the
    /// straight rope; unlike ReturnToHand it neither reparents the hook nor makes it kinematic.
    /// </summary>
    public void ResetHook()
    {
        death = false;
        handL = false;
        handR = false;
        inHand = true;
        ArmsAnimator.anim.SetBool("Idle", false);
        handFinder.position = FpsController.transform.position;
        lr.positionCount = 2;
        lr.SetPosition(1, ropePosZ.position);
        lr.SetPosition(0, handFinder.position);
    }

    private void OnDrawGizmos()
    {
    }

    /// <summary>
    /// True while the hook sits in the hand; set false once it is more than 1.5 units from the
    /// hand.
    /// </summary>
    public bool inHand = true;

    [HideInInspector] public bool inCenter = true;

    private void Update()
    {
        // Nothing updates, not even the rope, while the cursor isn't locked.
        if (!SimpleSingleton<CursorManager>.Instance.IsCursorLock()) return;
        // The collider is switched on whenever the body is simulated; nothing in this method
        // switches it off.
        if (!cachedRB.isKinematic) meshCollider.enabled = true;
        // Measured before any movement this frame and reused by the leave-hand and arrival checks
        // below.
        var distance = Vector3.Distance(transform.position, hand.position);

        // A fresh press on the raft, not over UI and with no other interaction available, either
        // arms the throw or, if the item's condition is spent, hides the bar and requests that the
        // item be disabled.
        if (inHand && !MyUtils.IsClickDownUI() && InputManager.GetButtonDown("Action") && FpsController.onRaft)
            if (!SimpleSingleton<GameManager>.Instance.CanInteract)
            {
                if (activeSlot.theirSlot.propCond[0] <= 0)
                {
                    SimpleSingleton<BaseUIManager>.Instance.hookProgressBar.SetActive(false);
                    SimpleSingleton<BaseUIManager>.Instance.hookProgressBarImage.fillAmount = 0;
                    ArmsAnimator.anim.SetBool("HookSwing", false);
                    ArmsAnimator.anim.SetBool("HookIdle", true);
                    disable = true;
                }
                else
                {
                    SimpleSingleton<BaseUIManager>.Instance.hookProgressBarImage.fillAmount = 0;
                    rdy2go = true;
                }
            }

        // Handles a disable request once, then ends the frame with the rope reset to two points.
        if (disable)
        {
            disable = false;
            activeSlot.DisableItem();
            lr.positionCount = 2;
            lr.SetPosition(0, handFinder.position);
            lr.SetPosition(1, ropePosZ.position);
            return;
        }

        
        // Charging only builds while the camera ray hits no raft within 50 units and nothing on
        // the blocking layer within 3; otherwise the bar hides and the charge resets to 0.
        if (rdy2go && inHand && InputManager.GetButton("Action"))
        {
            if (disable)
                return;
            if (!Physics.Raycast(FpsCamera.transform.position, FpsCamera.transform.forward, 50,
                    LayerMask.GetMask("Raft")) &&
                !Physics.Raycast(FpsCamera.transform.position, FpsCamera.transform.forward, 3,
                    (int)SimpleSingleton<GameManager>.Instance.disableHookLayerMask))
            {
                if (SimpleSingleton<BaseUIManager>.Instance.BottomPanelWindow.IsOpenWindow())
                    SimpleSingleton<BaseUIManager>.Instance.BottomPanelWindow.CloseWindow();
                SimpleSingleton<BaseUIManager>.Instance.hookProgressBar.SetActive(true);
                lr.SetPosition(0, handFinder.position);
                lr.SetPosition(1, ropePosL.position);
                // E.g. after 0.5 s of holding, force is 5.
                if (force < 10) force += Time.deltaTime * 10;
                // 1 / (10 / (0.01 + force)) equals (0.01 + force) / 10, so the bar reads about 0.5
                // at force 5 and just over 1 at full charge.
                SimpleSingleton<BaseUIManager>.Instance.hookProgressBarImage.fillAmount = 1 / (10 / (.01f + force));
                ArmsAnimator.anim.SetBool("HookSwing", true);
            }
            else
            {
                SimpleSingleton<BaseUIManager>.Instance.hookProgressBar.SetActive(false);
                ArmsAnimator.anim.SetBool("HookSwing", false);
                ArmsAnimator.anim.SetBool("HookIdle", true);
                force = 0;
            }
        }

        // A release above force 2 starts the throw with its sound, animation and off-hand
        // material; the hook itself launches only when throwTimer runs out.
        if (inHand && InputManager.GetButtonUp("Action") && force > 2)
        {
            FMODEventInstance_hook.start();
            SimpleSingleton<BaseUIManager>.Instance.hookProgressBar.SetActive(false);
            SimpleSingleton<BaseUIManager>.Instance.hookProgressBarImage.fillAmount = 0;
            ArmsAnimator.anim.SetBool("HookSwing", false);
            ArmsAnimator.anim.SetBool("HookThrow", true);
            throwTimer = .25f;
            meshRenderer.material = matOffHand;
        }

        if (throwTimer > 0) throwTimer -= Time.deltaTime;
        // Launch: detaches the hook and applies an impulse toward hookTarget scaled by force / 40.
        // The vector isn't normalized, so distance also counts: force 10 and a target 8 units away
        // give an impulse of 2.
        if (rdy2go && throwTimer < 0)
        {
          
            transform.parent = null;
            cachedRB.isKinematic = false;
            cachedRB.AddForce((hookTarget.position - transform.position) * force / 40, ForceMode.Impulse);

            force = 0;
            rdy2go = false;
            throwTimer = 0;
            lookAt.enabled = true;
        }

        // A short tap below force 2 cancels the throw and opens the bottom panel instead.
        if (inHand && InputManager.GetButtonUp("Action") && force < 2)
        {
            SimpleSingleton<BaseUIManager>.Instance.BottomPanelWindow.OpenWindow();
            SimpleSingleton<BaseUIManager>.Instance.hookProgressBar.SetActive(false);
            ArmsAnimator.anim.SetBool("HookSwing", false);
            ArmsAnimator.anim.SetBool("HookIdle", true);
            rdy2go = false;
            force = 0;
        }

        inCenter = true;
        inOutterCenter = true;

        // Reeling: holding Action while the hook is out flags the controller to look at the hook,
        // moves the camera toward it if followLookToHook is set, and eases the arms toward the
        // camera direction.
        if (!inHand && InputManager.GetButton("Action") && FpsController.onRaft)
        {
            FpsController.LookToHook = true;
            if (FpsController.followLookToHook)
                FpsCamera.transform.forward = Vector3.MoveTowards(FpsCamera.transform.forward,
                    (transform.position - FpsCamera.transform.position), 5 * Time.deltaTime);
            if (!inOutterCenter)
            {
                ArmsAnimator.anim.SetBool("HideArms", true);
                lr.positionCount = 3;
                lr.SetPosition(0, handFinder.position);
                lr.SetPosition(1, ropePosR.position);
                lr.SetPosition(2, ropePosZ.position);
            }
            else if (!inCenter)
            {
                ArmsAnimator.anim.SetBool("HookPull", false);
                ArmsAnimator.anim.SetBool("HideArms", false);
                ArmsAnimator.armBase.forward = Vector3.Lerp(ArmsAnimator.armBase.forward,
                    SimpleSingleton<PROJECT.Scripts.Player>.Instance.fpsCamera.transform.forward, 0.5f * Time.deltaTime);
              
                lr.positionCount = 3;
                lr.SetPosition(0, handFinder.position);
                lr.SetPosition(1, ropePosR.position);
                lr.SetPosition(2, ropePosZ.position);
            }
            else
            {
                ArmsAnimator.anim.SetBool("HideArms", false);
                ArmsAnimator.anim.SetBool("HookPull", true);
                lr.positionCount = 3;
                lr.SetPosition(0, handFinder.position);
                lr.SetPosition(1, ropePosR.position);
                lr.SetPosition(2, ropePosZ.position);
                ArmsAnimator.armBase.forward = Vector3.Lerp(ArmsAnimator.armBase.forward,
                    SimpleSingleton<PROJECT.Scripts.Player>.Instance.fpsCamera.transform.forward, 0.5f * Time.deltaTime);
             
            }

            if (!inCenter)
                return;
            
            // Pulls handFinder toward the hand with an impulse of 4 whenever its speed falls below
            // a cap: 3 while the hook is more than 4 units from the hand, 2 when closer, so the
            // pull is gentler near the hand.
            if (Vector3.Distance(transform.position, hand.position) > 4)
            {
                if (!cachedRB.isKinematic)
                    if (handFinder.GetComponent<Rigidbody>().velocity.magnitude < 3)
                        handFinder.GetComponent<Rigidbody>().AddForce((hand.position - handFinder.position).normalized *
                                                                      4, ForceMode.Impulse);
            }
            else
            {
                if (!cachedRB.isKinematic)
                    if (handFinder.GetComponent<Rigidbody>().velocity.magnitude < 2)
                        handFinder.GetComponent<Rigidbody>().AddForce((hand.position - handFinder.position).normalized *
                                                                      4, ForceMode.Impulse);
            }
        }
        else if (!InputManager.GetButton("Action"))
        {
            // Letting go of Action stops the look-at-hook flag and hides the charge bar.
            FpsController.LookToHook = false;
            if (!inHand)
            {
                if (!inOutterCenter)
                {
                    ArmsAnimator.anim.SetBool("HideArms", true);
                }
                else if (!inCenter)
                {
                    ArmsAnimator.anim.SetBool("HideArms", false);
                    ArmsAnimator.armBase.forward = Vector3.Lerp(ArmsAnimator.armBase.forward,
                        SimpleSingleton<PROJECT.Scripts.Player>.Instance.fpsCamera.transform.forward, 1 * Time.deltaTime);
                }
                else
                {
                    ArmsAnimator.anim.SetBool("HookPull", false);
                    ArmsAnimator.armBase.forward = Vector3.Lerp(ArmsAnimator.armBase.forward,
                        SimpleSingleton<PROJECT.Scripts.Player>.Instance.fpsCamera.transform.forward, 1 * Time.deltaTime);
                }
            }

            SimpleSingleton<BaseUIManager>.Instance.hookProgressBar.SetActive(false);
        }


        // Leaving the hand is detected by distance, not by the launch itself.
        if (inHand && distance > 1.5f)
        {
            ArmsAnimator.anim.SetBool("HookThrow", false);

            inHand = false;
        }

        // With neither hand flag set, any offset from the hand draws a three-point rope.
        if (!handL && !handR && distance > 0.1f)
        {
            ArmsAnimator.anim.SetBool("HookIdle", false);
            lr.positionCount = 3;
            lr.SetPosition(0, handFinder.position);
            lr.SetPosition(1, ropePosR.position);
            lr.SetPosition(2, ropePosZ.position);
        }

        // In hand: fixed arm pose, throw icon, and inventory allowed unless the player is sleeping
        // or sitting; the rope is straight again unless a swing is playing.
        if (inHand)
        {
            ArmsAnimator.armBase.localEulerAngles = new Vector3(180, 180, 180);
            SimpleSingleton<BaseUIManager>.Instance.buttonHookImage.sprite =
                SimpleSingleton<BaseUIManager>.Instance.hookThrow;
            if (!SimpleSingleton<PROJECT.Scripts.Player>.Instance.Interactions.isSleeping &&
                !SimpleSingleton<PROJECT.Scripts.Player>.Instance.Interactions.isSitting)
                SimpleSingleton<GameManager>.Instance.CanUseInventory = true;
            if (!ArmsAnimator.anim.GetBool("HookSwing"))
            {
                lr.positionCount = 2;
                lr.SetPosition(1, ropePosZ.position);
                lr.SetPosition(0, handFinder.position);
            }
                
        }
        else
        {
            if (handR || handL)
            {
                lr.positionCount = 3;
                lr.SetPosition(2, ropePosZ.position);
                if (handR)
                    lr.SetPosition(1, ropePosR.position);
                else
                    lr.SetPosition(1, ropePosL.position);
                lr.SetPosition(0, handFinder.position);
            }

            // While the hook is out, the button shows the drag icon and inventory use is blocked.
            SimpleSingleton<BaseUIManager>.Instance.buttonHookImage.sprite =
                SimpleSingleton<BaseUIManager>.Instance.hookDrag;
            SimpleSingleton<GameManager>.Instance.CanUseInventory = false;


            // Arrival at the hand wears the item once per retrieval, because ReturnToHand makes
            // the body kinematic; if the condition is then spent, the inventory and throw icon are
            // restored right away.
            if (distance <= 1.5f && !cachedRB.isKinematic)
            {
                activeSlot.DamageItem();
                if (activeSlot.theirSlot.propCond[0] <= 0)
                {
                    FpsController.LookToHook = false;
                    SimpleSingleton<BaseUIManager>.Instance.buttonHookImage.sprite =
                        SimpleSingleton<BaseUIManager>.Instance.hookThrow;
                    if (!SimpleSingleton<PROJECT.Scripts.Player>.Instance.Interactions.isSleeping &&
                        !SimpleSingleton<PROJECT.Scripts.Player>.Instance.Interactions.isSitting)
                        SimpleSingleton<GameManager>.Instance.CanUseInventory = true;
                }
                if (!SimpleSingleton<BaseUIManager>.Instance.BottomPanelWindow.IsOpenWindow())
                {
                    SimpleSingleton<BaseUIManager>.Instance.BottomPanelWindow.OpenWindow();
                }
                FpsController.LookToHook = false;
                
                ReturnToHand();
            }
        }

        
       
    }

    /// <summary>
    /// Hitting water stops all motion but keeps the body simulated, so the hook can still be reeled
    /// in.
    /// </summary>
    private void OnCollisionEnter(Collision collision)
    {
        if (collision.transform.CompareTag("Water"))
        {
            cachedRB.velocity = Vector3.zero;
            cachedRB.angularVelocity = Vector3.zero;
            lookAt.enabled = false;
            cachedRB.isKinematic = false;
        }

        // Touching the raft returns the hook at once without wear; a spent item is flagged so the
        // next Update disables it.
        if (collision.transform.CompareTag("Raft"))
        {
            if (activeSlot.theirSlot.propCond[0] <= 0)
            {
                disable = true;
            }
            FpsController.LookToHook = false;
            ReturnToHand();
        }
    }

    /// <summary>
    /// Raft and spike triggers are handled like a raft collision.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Raft") || other.CompareTag("Spikes"))
        {
            
            print("On raft hook");
            if (activeSlot.theirSlot.propCond[0] <= 0)
            {
                disable = true;
            }

            FpsController.LookToHook = false;
            ReturnToHand();
        }
    }

    /// <summary>
    /// A hook that is out is returned first; the player's controller object is then deactivated
    /// either way.
    /// </summary>
    public void Death()
    {
        if (!inHand)
        {
            death = true;
            if (activeSlot.theirSlot.propCond[0] <= 0)
            {
                FpsController.LookToHook = false;
                disable = true;
            }

            ReturnToHand();
        }

        FpsController.gameObject.SetActive(false);
    }

    /// <summary>
    /// Frees any hooked item, clears the charge bar, and parents the hook to the hand as a
    /// kinematic body at its origin with the rotation saved in Awake. The kinematic body is what
    /// keeps Update's arrival check from firing again.
    /// </summary>
    public void ReturnToHand()
    {
        if (hookedItem)
        {
            hookedItem.Hooked = false;
            hookedItem = null;
        }

        SimpleSingleton<BaseUIManager>.Instance.hookProgressBar.SetActive(false);
        SimpleSingleton<BaseUIManager>.Instance.hookProgressBarImage.fillAmount = 0;
        lookAt.enabled = false;
        transform.parent = hand;
        cachedRB.isKinematic = true;
        transform.localPosition = Vector3.zero;
        transform.localRotation = initRotation;
        inHand = true;
        ArmsAnimator.anim.SetBool("HookIdle", true);
        ArmsAnimator.anim.SetBool("HookPull", false);
        meshRenderer.material = matInHand;
    }

    private void Enable()
    {
        enabled = true;
    }
}
