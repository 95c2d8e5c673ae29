/*
 * Runs the player's fishing rod through one cast. Each frame it draws a line from the rod tip to
 * the cork. An Action press while the fishing zone shows its blue color starts a swing and a
 * coroutine that launches the cork. Once the cork reports it is on water, fishing turns on and the
 * rod rolls toward the cork every frame. CancelAction then reels in, or Action while the finish
 * panel is shown records a catch, and both paths reset the cork, zones and UI to the pre-cast
 * state. Player parts are read through the Player singleton on every access, so Player must exist
 * whenever the rod runs.
 */
using System.Collections;
using FMODUnity;
using CyneVik.Utils;
using PROJECT.Scripts;
using UnityEngine;

public class FishingRod : MonoBehaviour
{
    private FishingZone FishingZone => SimpleSingleton<Player>.Instance.fishingZone;
    private FishCatchZone FishCatchZone => SimpleSingleton<Player>.Instance.fishCatchZone;
    private Transform ArmsBase => SimpleSingleton<Player>.Instance.armsAnimator.armBase;
    private Cork CorkScript => SimpleSingleton<Player>.Instance.cork;
    private Animator ArmsAnimator => SimpleSingleton<Player>.Instance.armsAnimator.anim;
    private ArmsAnimator Arms => SimpleSingleton<Player>.Instance.armsAnimator;

    [Header("Cached vars")] 
    public Animator cachedAnimator;
    public LineRenderer lr;
    public Crafting craftScript;

    [Header("Sounds")] 
    [EventRef]
    public string FMODEvent_boolk;
    private FMOD.Studio.EventInstance FMODEventInstance_boolk;
    
    /// <summary>
    /// Shared by MoveRod, GetAngle and Update, and each of them overwrites or adjusts it.
    /// </summary>
    float angle = 0;

    public bool inUse;

    public Transform corkParent;

    [Space]
    public ActiveItem activeSlot;

    public bool fishing = false;
    private bool corkFloat = false;
    public float mouseX;
    public Transform rodTop;
    Vector3 rodInitRotation;
    Vector3 toCork;
    Quaternion armsBaseZeroRot;

    /// <summary>
    /// True for the whole of FlyCorkScript. Update returns early while it is set, so no second
    /// cast, cancel or catch can start while the cork is in flight.
    /// </summary>
    bool corkFlyingSwing;
    bool swing = false;

    
    
    void OnEnable()
    {
        SimpleSingleton<BaseUIManager>.Instance.fishingStart.SetActive(true);
        CorkScript.joint.anchor = new Vector3(0f, 0.001f, 0f);

        Arms.ActivateItem();
        FishingZone.gameObject.SetActive(true);
    }

    /// <summary>
    /// Undoes everything a cast changes: inventory access, crosshair, zones, rod rotation and cork.
    /// Disabling the rod mid-cast therefore leaves no fishing UI or flags behind.
    /// </summary>
    void OnDisable()
    {
        SimpleSingleton<GameManager>.Instance.CanUseInventory = true;
        SimpleSingleton<BaseUIManager>.Instance.crosshairPlayer.SetActive(true);
        FishingZone.gameObject.SetActive(false);
        FishingZone.Reset();
        FishCatchZone.gameObject.SetActive(false);
        SimpleSingleton<BaseUIManager>.Instance.fishingStart.SetActive(false);
        SimpleSingleton<BaseUIManager>.Instance.fishingFinish.SetActive(false);
        transform.localEulerAngles = rodInitRotation;
        swing = false;
        fishing = false;
        CorkScript.ResetCork();
    }

    
    void Start()
    {
        // Rest poses captured once. The cancel, catch and disable paths restore rodInitRotation,
        // and Update eases ArmsBase back to armsBaseZeroRot.
        rodInitRotation = transform.localEulerAngles;
        armsBaseZeroRot = ArmsBase.localRotation;
    }

    public void MoveRod(float rodX)
    {
        // Maps a 0..1 value to -15..15 degrees of arm yaw: 0 gives -15, 0.5 gives 0 and 1 gives
        // 15. Values outside 0..1 are not clamped.
        angle = rodX * 30 - 15;
        ArmsBase.localEulerAngles = new Vector3(ArmsBase.localEulerAngles.x, angle, ArmsBase.localEulerAngles.z);
    }

    public float GetAngle()
    {
        // Inverse of MoveRod's mapping, but it reads the rod's own yaw. Euler angles come back in
        // 0..360, so 350 is first turned into -10, which gives (−10+15)/30 ≈ 0.167.
        angle = transform.localEulerAngles.y;
        angle = angle > 180 ? angle - 360 : angle;
        return (angle + 15) / 30;
    }
    
    void Update()
    {
        if (inUse)
        {
            lr.enabled = true;
            lr.SetPosition(0, CorkScript.corkTop.position);
            lr.SetPosition(1, rodTop.position);
        }
        else
            lr.enabled = false;

        // Placed after the line drawing so the line stays visible while the cork flies.
        if (corkFlyingSwing) return;

        mouseX = InputManager.GetAxis("Mouse X");

        if (FishingZone.gameObject.activeInHierarchy)
        {
            // While the zone is shown, the arms are eased toward rest at 5×deltaTime per frame.
            // The clip restarts from time 0 each frame until Unity's approximate quaternion
            // equality reports that they match.
            if (ArmsBase.localRotation != armsBaseZeroRot)
            {
                cachedAnimator.Play("to left", 0, 0);
                ArmsBase.localRotation = Quaternion.Lerp(ArmsBase.localRotation, armsBaseZeroRot, Time.deltaTime * 5);
            }
        }
        else
        {
            // Mouse X accumulates into angle only while the zone is hidden, and the result is kept
            // within -45..15.
            angle += mouseX;
            angle = Mathf.Clamp(angle, -45, 15);
        }

        // A cast needs all of these: not already fishing, the click not on UI, Action pressed,
        // CanInteract false, and the zone color exactly equal to colorBlue. The zone position is
        // captured at the moment of the press.
        if (!fishing && !CyneVik.MyUtils.IsClickDownUI() && InputManager.GetButtonDown("Action") && !SimpleSingleton<GameManager>.Instance.CanInteract &&
            FishingZone.sr.color == FishingZone.colorBlue)
        {
            ArmsAnimator.SetTrigger("RodSwing");
            swing = true;
            SimpleSingleton<BaseUIManager>.Instance.BottomPanelWindow.CloseWindow();
            SimpleSingleton<BaseUIManager>.Instance.fishingStart.SetActive(false);
            SimpleSingleton<BaseUIManager>.Instance.crosshairPlayer.SetActive(false);
            SimpleSingleton<GameManager>.Instance.CanUseInventory = false;
            StartCoroutine(FlyCorkScript(FishingZone.transform.position));
        }
        
        // The direction to the cork is negated in local space, and its atan2 angle is applied
        // about local Z. If the cork lies along local +X, localToCork is (-1,0,0), atan2(0,1) is 0
        // and nothing rotates. Because of *=, each frame corrects only the offset that remains.
        if (CorkScript.onWater)
        {
            toCork = CorkScript.transform.position - transform.position;
            Vector3 localToCork = -transform.worldToLocalMatrix.MultiplyVector(toCork.normalized);
            transform.rotation *= Quaternion.Euler(0, 0, Mathf.Atan2(-localToCork.y, -localToCork.x) * Mathf.Rad2Deg);
        }

        // Reeling in without a catch puts the rod, zones, cork, arms and UI back into the
        // ready-to-cast state.
        if (fishing && InputManager.GetButtonDown("CancelAction"))
        {
            ArmsAnimator.SetTrigger("RodPull");
            RuntimeManager.PlayOneShot(FMODEvent_boolk, CorkScript.transform.position);
            
            SimpleSingleton<Player>.Instance.fpsController.lookToCork = false;
            swing = false;
            fishing = false;
            transform.localEulerAngles = rodInitRotation;
            
            FishingZone.gameObject.SetActive(true);
            FishingZone.Reset();
            FishCatchZone.gameObject.SetActive(false);
            
            CorkScript.ResetCork();
            Arms.ActivateItem();
            SimpleSingleton<BaseUIManager>.Instance.BottomPanelWindow.OpenWindow();
            SimpleSingleton<BaseUIManager>.Instance.crosshairPlayer.SetActive(true);
            SimpleSingleton<GameManager>.Instance.CanUseInventory = true;
            SimpleSingleton<BaseUIManager>.Instance.fishingStart.SetActive(true);
            SimpleSingleton<BaseUIManager>.Instance.fishingFinish.SetActive(false);
        }

        // The catch counts only while the finish panel is active. The item is damaged before
        // UpdateSlots so that the saved slots include the durability loss.
        if (fishing && SimpleSingleton<BaseUIManager>.Instance.fishingFinish.activeSelf &&
            InputManager.GetButtonDown("Action"))
        {
            SimpleSingleton<Player>.Instance.fpsController.lookToCork = false;
            
            RuntimeManager.PlayOneShot(FMODEvent_boolk, CorkScript.transform.position);
            
            fishing = false;
            swing = false;
            
            CorkScript.ResetCork();
            
            FishingZone.gameObject.SetActive(true);
            FishingZone.Reset();
            FishCatchZone.gameObject.SetActive(false);
            
            transform.localEulerAngles = rodInitRotation;

            ArmsAnimator.SetTrigger("FishCatch");
            craftScript.AddFish();
            activeSlot.DamageItem();
            SimpleSingleton<SaveLoadManager>.Instance.UpdateSlots();

            SimpleSingleton<GameManager>.Instance.CanUseInventory = true;

            SimpleSingleton<BaseUIManager>.Instance.BottomPanelWindow.OpenWindow();
            SimpleSingleton<BaseUIManager>.Instance.fishingFinish.SetActive(false);
            SimpleSingleton<BaseUIManager>.Instance.crosshairPlayer.SetActive(true);
        }
    }

    /// <summary>
    /// Waits half a second for the swing, then frees the cork and lengthens the joint before
    /// launching it. After landing, the cork is snapped onto the captured target so it rests
    /// exactly at the zone position. Until onWater turns true, corkFlyingSwing stays set and Update
    /// keeps skipping input.
    /// </summary>
    IEnumerator FlyCorkScript(Vector3 target)
    {
        corkFlyingSwing = true;
        yield return new WaitForSeconds(0.5f);
        CorkScript.transform.SetParent(null);
        CorkScript.cachedRigidbody.isKinematic = false;
        CorkScript.joint.maxDistance = 10.5f;
        CorkScript.isFreeFromRod = true;
        ApplyForceSwingCork(target);
        yield return new WaitUntil(() => CorkScript.onWater == true);
        CorkScript.transform.position = target;
        fishing = true;
        SimpleSingleton<Player>.Instance.fpsController.lookToCork = true;
        corkFlyingSwing = false;
        FishingZone.checkingZoneNow = false;
    }

    void ApplyForceSwingCork(Vector3 target)
    {
        // Clearing both velocities makes the launch independent of any earlier cork motion.
        CorkScript.cachedRigidbody.velocity = Vector3.zero;
        CorkScript.cachedRigidbody.angularVelocity = Vector3.zero;

        int shootAngle = 60;

        float jumpForce = ThrowableUtils.GetForceThrow(CorkScript.transform.position, target, shootAngle);

        Vector3 dir = target - CorkScript.transform.position;
        // Only the horizontal heading is kept, and the lift is set afterwards. With heading length
        // 1 and y = tan(60°) ≈ 1.732, normalizing gives 0.5 horizontal and 0.866 vertical: a 60° launch.
        dir.y = 0;
        dir.Normalize();
        dir.y = Mathf.Tan(shootAngle * Mathf.Deg2Rad);

        // VelocityChange applies the GetForceThrow magnitude as a direct speed change, whatever
        // the cork's mass.
        CorkScript.cachedRigidbody.AddForce(dir.normalized * jumpForce, ForceMode.VelocityChange);
    }

    private IEnumerator WaitBeforeReset()
    {
        // Uses real time, so it lasts one second even if timeScale is changed.
        yield return new WaitForSecondsRealtime(1f);
    }

    public void Stop()
    {
        CorkScript.fish_1.SetActive(false);
    }

    public void Enable()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// StartUse and StopUse only switch the line drawing in Update.
    /// </summary>
    public void StartUse()
    {
        inUse = true;
    }

    public void StopUse()
    {
        inUse = false;
    }

    /// <summary>
    /// Pulls the joint in toward 0.5 at 5 units per second, one step per physics tick, so from 10.5
    /// it takes about 2 seconds.
    /// </summary>
    IEnumerator RopeCut()
    {
        RuntimeManager.PlayOneShot(FMODEvent_boolk, CorkScript.transform.position);
        
        while (CorkScript.joint.maxDistance > 0.5f)
        {
            CorkScript.joint.maxDistance = Mathf.MoveTowards(CorkScript.joint.maxDistance, 0.5f, Time.deltaTime * 5);
            yield return new WaitForFixedUpdate();
        }

        if (CorkScript.joint.maxDistance <= 0.5f)
        {
            CorkScript.ResetCork();
            swing = false;
            fishing = false;
            // Disabling and then re-enabling runs OnDisable and then OnEnable, which fully resets
            // the cast and shows the start UI again.
            gameObject.SetActive(false);
            Enable();
        }
    }
}
