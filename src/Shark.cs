/*
 * Drives one shark each frame: it wanders, chases the player while the player is in the water, or
 * swims to the nearest attack point and bites a raft floor, and it keeps the FMOD approach sound
 * and the shared attack indicator in step. Update counts a timer down and calls MakeDecision
 * whenever it runs out to choose the next state or start a raft attack. Attack and Spikes set the
 * hit flag, which pushes the shark back and cancels a raft attack, and SpearHit clears it.
 * OnTriggerEnter removes buildables the shark touches during a raft attack, and by chance removes
 * nets it swims through. Update reads the flags raftAttack, attacking, doOnce and hit in a fixed
 * order, so the order of its blocks matters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BinaryEgo;
using FMOD.Studio;
using FMODUnity;
using CyneVik.Utils;
using PROJECT.Scripts;
using UnityEngine;

public class Shark : MonoBehaviour
{
    public enum SharkState
    {
        None,
        SwimForward,
        SwimLeft,
        SwimRight,
        SwimToPlayer,
        SwimToRaft
    }
    
    /// <summary>
    /// Value given to attackChanceTarget when attacks are allowed. It is compared with
    /// Random.Range(1, 150), which yields 1 to 149, so 250 lets every roll pass.
    /// </summary>
    public int attackChance = 250;
    /// <summary>
    /// The attack roll passes when the roll is at or below this value. For example, a value of 5
    /// lets 5 of 149 rolls through. Update rewrites this field every frame.
    /// </summary>
    public int attackChanceTarget = 5;

    /// <summary>
    /// Forward speed in units per second. A speed near 0 together with canHurt starts DamagePlayer,
    /// and a speed of 10 marks a break-off from the player.
    /// </summary>
    public float speed = 2;

    public SharkState currentState;
    
    public Animator animator;

    /// <summary>
    /// True while a raft attack runs, so that the teardown in Update happens exactly once after
    /// raftAttack turns false.
    /// </summary>
    private bool attacking;

    public Transform attackPoint;

    /// <summary>
    /// Gate for DamagePlayer. The coroutine clears it and sets it again one second later.
    /// </summary>
    public bool canHurt;

    /// <summary>
    /// Rolled in MakeDecision. In SwimToRaft, true eases the turn rate toward -25 and false eases
    /// it toward 25.
    /// </summary>
    bool dir;
    Vector3 distance;
    /// <summary>
    /// Set when the shark reaches the attack point, so the arrival step runs once and the shark is
    /// snapped to the point on each later frame.
    /// </summary>
    bool doOnce;
    [Header("Audio")]

    [FMODUnity.EventRef]
    public string FMODEvent_approach = "";
    [FMODUnity.EventRef]
    public string FMODEvent_destroy = "";
    [FMODUnity.EventRef]
    public string FMODEvent_hit = "";
    [FMODUnity.EventRef]
    public string FMODEvent_ouch = "";
    [FMODUnity.EventRef]
    public string FMODEvent_splash = "";
    /// <summary>
    /// The single long-lived approach sound. It is started whenever it is found stopped while the
    /// shark closes in, and faded out by StopMusic.
    /// </summary>
    FMOD.Studio.EventInstance FMODEventInstance_approach;
    /// <summary>
    /// While this is true, Update slides the shark toward newPos and cancels the raft attack.
    /// Attack or Spikes set it, and SpearHit clears it.
    /// </summary>
    public bool hit;
    /// <summary>
    /// Number of hits Attack absorbs before one pushes the shark back. MakeDecision rolls a value
    /// from 0 to 2 for each raft attack, so a roll of 2 means the third hit counts.
    /// </summary>
    public int hitsToHurt;
    /// <summary>
    /// Seconds left of the net cooldown. NetDestroyCD counts it down from 60.
    /// </summary>
    public float netAttkCD;
    Vector3 newPos;

    /// <summary>
    /// Chance that a net is destroyed, tested against Random.Range(1, 100), which yields 1 to 99. A
    /// value of n passes n of 99 rolls, and 0 never passes.
    /// </summary>
    public int netAttkProb = 1;

    /// <summary>
    /// Root of the last net touched, so repeated triggers from the same net roll only once.
    /// </summary>
    GameObject prevNet;

    public bool raftAttack;

    /// <summary>
    /// Set by touching thorns during a raft attack. Spikes only acts while it is set.
    /// </summary>
    public bool spikes;

    public GameObject spikesColl;
    float timer;
    /// <summary>
    /// Yaw rate in degrees per second, eased toward -25, 0 or 25 at 25 degrees per second per
    /// second.
    /// </summary>
    float angle;

    Rigidbody cachedRigidBody;
    PLAYBACK_STATE playbackState_approach;

    /// <summary>
    /// Result of the last FindClosest call. After the attack-point search it holds an attack point
    /// rather than a raft.
    /// </summary>
    Transform raft;
    
    private void Awake()
    {
        cachedRigidBody = GetComponent<Rigidbody>();
        // Only the approach instance is kept; the other events are played as one-shots by path, so
        // their instances are released at once.
        FMODEventInstance_approach = RuntimeManager.CreateInstance(FMODEvent_approach);
        RuntimeManager.CreateInstance(FMODEvent_destroy).release();
        RuntimeManager.CreateInstance(FMODEvent_splash).release();
        RuntimeManager.CreateInstance(FMODEvent_hit).release();
        RuntimeManager.CreateInstance(FMODEvent_ouch).release();
    }

    private void OnDestroy()
    {
        // The approach instance goes with the shark.
        FMODEventInstance_approach.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        FMODEventInstance_approach.release();
    }

    /// <summary>
    /// Update overwrites attackChanceTarget every frame, so this setting lasts only until the next
    /// Update.
    /// </summary>
    public void SharkAttack(bool can)
    {
        attackChanceTarget = can ? attackChance : 0;
    }

    public void PlaySplash()
    {
        RuntimeManager.PlayOneShot(FMODEvent_splash, transform.position);
    }
    
    private void PlayPlayerOuch()
    {
        // The ouch sound plays only while the player is off the raft.
        if (!SimpleSingleton<Player>.Instance.fpsController.onRaft)
        {
            RuntimeManager.PlayOneShot(FMODEvent_ouch, transform.position);
        }
    }
    
    private void PlayHit()
    {
        RuntimeManager.PlayOneShot(FMODEvent_hit, transform.position);
    }

    /// <summary>
    /// Only fades the sound out. The instance is kept so it can be started again.
    /// </summary>
    public void StopMusic()
    {
        FMODEventInstance_approach.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
    }

    // Update is called once per frame
    void Update()
    {
        // Position is pushed every frame, so the sound follows the shark whenever it plays.
        FMODEventInstance_approach.set3DAttributes(RuntimeUtils.To3DAttributes(gameObject, cachedRigidBody));
        
        if (hit)
        {
            // Moves at 10 units per second toward the spot two units behind the shark that Attack
            // or Spikes stored.
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, newPos, Time.deltaTime * 10);
            raftAttack = false;
        }
        
        // Attacks are blocked while the raft has a single floor, the main menu is open or the
        // tutorial runs. This also undoes any value set by SharkAttack.
        if (SimpleSingleton<SaveLoadManager>.Instance.SavingData.floors.Count == 1 || SimpleSingleton<BaseUIManager>.Instance.MainMenuWindow.IsOpenWindow() || SimpleSingleton<TutorialManager>.Instance.isTutor)
            attackChanceTarget = 0;
        else
            attackChanceTarget = attackChance;
        // The same rule ends a running attack once one floor is left, so the raft's last floor stays.
        if (SimpleSingleton<SaveLoadManager>.Instance.SavingData.floors.Count == 1)
            raftAttack = false;

        if (raftAttack)
        {
            if (attackPoint)
            {
                // Once at the point, the shark keeps the snap's pose there while it bites, as its floor bobs.
                if (doOnce)
                {
                    transform.position = attackPoint.position;
                    transform.rotation = attackPoint.rotation;
                }
                // Translate works in local space, so converting forward into local axes moves the
                // shark along its own heading. The heading is blended toward the point on the flat
                // plane, with y set to zero.
                if (Vector3.Distance(attackPoint.position, transform.position) > 1)
                {
                    FMODEventInstance_approach.getPlaybackState(out playbackState_approach);
                    if (playbackState_approach == PLAYBACK_STATE.STOPPED)
                    {
                        FMODEventInstance_approach.start();
                    }
                    transform.forward = Vector3.Lerp(transform.forward, new Vector3(attackPoint.position.x - transform.position.x, 0, attackPoint.position.z - transform.position.z), Time.deltaTime * 2);
                    transform.Translate(transform.InverseTransformDirection(transform.forward) * Time.deltaTime * speed);
                }
                // The bite animation starts within 2 units, before the shark arrives within 1
                // unit.
                if (Vector3.Distance(attackPoint.position, transform.position) <= 2)
                    animator.SetBool("RaftAttack", true);

                // On first arrival the floor is marked as attacked, the shark is snapped onto the
                // point, and it is made kinematic so physics stops moving it.
                if (Vector3.Distance(attackPoint.position, transform.position) <= 1 && !doOnce)
                {
                    doOnce = true;
                    attackPoint.root.GetComponent<Floor>().attacked = true;
                    transform.position = attackPoint.position;
                    transform.rotation = attackPoint.rotation;
                    cachedRigidBody.isKinematic = true;
                    if (SimpleSingleton<TutorialManager>.Instance.watermakerWaitWaterDone)
                    {
                        SimpleSingleton<TutorialManager>.Instance.watermakerWaitWaterDone = false;
                    }
                    SimpleSingleton<BaseUIManager>.Instance.sharkAttackIndicator.GetComponent<Animator>().Play("Step2");
                }
                attacking = true;
            }
            else
            {
                // A missing or destroyed attack point ends the attack, and the teardown runs on
                // the next frame.
                raftAttack = false;
            }
        }
        else
        {
            // Runs once per attack. If the point still exists, its floor is unmarked; if the point
            // is gone, the player's CheckSupports is told to recheck, the sound stops and the
            // indicator is hidden.
            if (attacking)
            {
                if (attackPoint)
                {
                    attackPoint.root.GetComponent<Floor>().attacked = false;
                }
                else
                {
                    SimpleSingleton<Player>.Instance.fpsController.transform.GetComponent<CheckSupports>().checkNow = true;
                    StopMusic();
                    SimpleSingleton<BaseUIManager>.Instance.sharkAttackIndicator.SetActive(false);
                }

                doOnce = false;
                attacking = false;
                animator.SetBool("RaftAttack", false);
                // Drops the pitch and roll taken from the attack point and keeps only the yaw.
                transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
            }
        }
            
        timer -= Time.deltaTime;

        if (timer <= 0f)
        {
            // timer starts at 0, so the first Update already makes a decision.
            MakeDecision();
        }

        var offset = transform.InverseTransformDirection(transform.forward) * speed * Time.deltaTime;
        
        // Each swim state eases angle at 25 degrees per second toward its target and then yaws by
        // it. For example, going from 0 to 25 takes one second, after which the shark turns 25
        // degrees each second.
        switch (currentState)
        {
            case SharkState.SwimForward:
                angle = Mathf.MoveTowards(angle, 0, Time.deltaTime * 25f);
                transform.Translate(offset);
                transform.Rotate(0, angle * Time.deltaTime, 0);
                break;
            case SharkState.SwimLeft:
                angle = Mathf.MoveTowards(angle, -25, Time.deltaTime * 25f);
                transform.Translate(offset);
                transform.Rotate(0, angle * Time.deltaTime, 0);
                break;
            case SharkState.SwimRight:
                angle = Mathf.MoveTowards(angle, 25, Time.deltaTime * 25f);
                transform.Translate(offset);
                transform.Rotate(0, angle * Time.deltaTime, 0);
                break;
            case SharkState.SwimToRaft:
                transform.Translate(offset);
                angle = dir ? Mathf.MoveTowards(angle, -25, Time.deltaTime * 25f) : Mathf.MoveTowards(angle, 25, Time.deltaTime * 25f);
                if (raft)
                {
                    // The shark keeps turning while its heading is more than 15 degrees off the
                    // direction to the player. Otherwise the turn rate eases back to 0.
                    if (Vector3.Angle(SimpleSingleton<Player>.Instance.fpsController.transform.position - transform.position, transform.forward) > 15f)
                    {
                        transform.Rotate(0, angle * Time.deltaTime, 0);
                    }
                    else
                        angle = Mathf.MoveTowards(angle, 0, Time.deltaTime * 25f);
                }
                break;
        }

        // Speed is 0 only when the chase has stopped the shark 2 to 3 units from the player.
        // StartCoroutine runs DamagePlayer up to its first yield at once, which clears canHurt, so
        // at most one bite lands per second.
        if ((Math.Abs(speed) < 0.001f) && canHurt)
        {
            if (!SimpleSingleton<Player>.Instance.fpsController.onRaft)
            {
                if (!SimpleSingleton<WeatherManager>.Instance.pause)
                StartCoroutine(DamagePlayer());
            }
        }

        // A pause hides the warning and silences the approach sound.
        if (SimpleSingleton<WeatherManager>.Instance.pause && SimpleSingleton<BaseUIManager>.Instance.sharkAttackIndicator.activeSelf)
        {
            StopMusic();
            SimpleSingleton<BaseUIManager>.Instance.sharkAttackIndicator.SetActive(false);
        }
        
        
        // Chase bands by distance. At 5 units or less the bite animation plays. Under 2 units the
        // shark breaks off to the left or right for 1 second at speed 10. From 2 to 3 units it
        // stops, which lets it damage the player. From 3.5 to 5.5 it moves at speed 3, and beyond
        // 5.5 at speed 4. Between 3 and 3.5 the speed is left unchanged.
        if (currentState is SharkState.SwimToPlayer)
        {
            if (Vector3.Distance(SimpleSingleton<Player>.Instance.fpsController.transform.position, transform.position) <= 5)
            {
                animator.SetBool("NomNom", true);
            }
            if (Vector3.Distance(SimpleSingleton<Player>.Instance.fpsController.transform.position, transform.position) < 2)
            {
                animator.SetBool("NomNom", false);
                speed = 10;
                timer = 1;
                currentState = UnityEngine.Random.Range(0, 2) == 0 ? SharkState.SwimRight : SharkState.SwimLeft;
            }
            if(Vector3.Distance(SimpleSingleton<Player>.Instance.fpsController.transform.position, transform.position) <= 3 && Vector3.Distance(SimpleSingleton<Player>.Instance.fpsController.transform.position, transform.position) > 2)
            {
                SimpleSingleton<BaseUIManager>.Instance.sharkAttackIndicator.GetComponent<Animator>().Play("Step2");
                speed = 0;
            }
            else if(Vector3.Distance(SimpleSingleton<Player>.Instance.fpsController.transform.position, transform.position) > 3.5f && Vector3.Distance(SimpleSingleton<Player>.Instance.fpsController.transform.position, transform.position) < 5.5f)
            {
                speed = 3;
            }
            else if(Vector3.Distance(SimpleSingleton<Player>.Instance.fpsController.transform.position, transform.position) > 5.5f)
            {
                FMODEventInstance_approach.getPlaybackState(out playbackState_approach);
                if (playbackState_approach == PLAYBACK_STATE.STOPPED)
                {
                    FMODEventInstance_approach.start();
                }
                speed = 4;
                animator.SetBool("NomNom", false);
            }

            // The chase moves at twice speed, so a speed of 4 covers 8 units per second.
            transform.Translate(transform.InverseTransformDirection(transform.forward) * Time.deltaTime * speed * 2f); 
            transform.forward = Vector3.Lerp(transform.forward, new Vector3( SimpleSingleton<Player>.Instance.fpsController.transform.position.x -transform.position.x , 0, SimpleSingleton<Player>.Instance.fpsController.transform.position.z - transform.position.z), Time.deltaTime * 2); 
        }
        else
        {
            FMODEventInstance_approach.getPlaybackState(out playbackState_approach);
            // Outside a chase or raft attack, the approach sound stops once the player is farther
            // than 5.5 units.
            if (!raftAttack && Vector3.Distance(SimpleSingleton<Player>.Instance.fpsController.transform.position, transform.position) > 5.5f && playbackState_approach == PLAYBACK_STATE.PLAYING)
            {
                StopMusic();
                if (SimpleSingleton<BaseUIManager>.Instance.sharkAttackIndicator.activeSelf)
                {
                    SimpleSingleton<BaseUIManager>.Instance.sharkAttackIndicator.SetActive(false);
                }
            }
            // A break-off keeps its speed of 10 until the next decision.
            if (speed < 10)
                speed = 4;
            animator.SetBool("NomNom", false);
            
            
            //Go down...
            RaycastHit hit;
            if (Physics.Raycast(transform.position, transform.forward, out hit, 15f, LayerMask.GetMask("Shark")))
            {
                var other = hit.transform;
                if (other.gameObject.CompareTag("Shark") && Vector3.Distance(other.position, transform.position) <= 10)
                {
                    transform.position =
                        Vector3.MoveTowards(transform.position, new Vector3(transform.position.x, -1, transform.position.z), Time.deltaTime);
                }
                else if (Vector3.Distance(other.position, transform.position) > 10)
                {
                    transform.position =
                        Vector3.MoveTowards(transform.position, new Vector3(transform.position.x, -0.13f, transform.position.z), Time.deltaTime);
                }
            }
            else
            {
                transform.position = Vector3.MoveTowards(transform.position, new Vector3(transform.position.x, -0.13f, transform.position.z), Time.deltaTime/3);
            }
        }
    }
    
    IEnumerator DamagePlayer()
    {
        // Waits out a pause, then takes 0.2 health per bite while health is above 0. A health of
        // 0.1 therefore ends at -0.1.
        while (SimpleSingleton<WeatherManager>.Instance.pause)
        {
            yield return null;
        }

        FMODEventInstance_approach.getPlaybackState(out playbackState_approach);
        if (playbackState_approach == PLAYBACK_STATE.STOPPED)
        {
            FMODEventInstance_approach.start();
        }
        SimpleSingleton<BaseUIManager>.Instance.sharkAttackIndicator.SetActive(true);
        canHurt = false;
        if (SimpleSingleton<Player>.Instance.Stats.currentHealth > 0)
        {
            PlayPlayerOuch();
            SimpleSingleton<Player>.Instance.Stats.currentHealth -= 0.2f;
        }
        yield return new WaitForSeconds(1);
        canHurt = true;
    }

    /// <summary>
    /// Compares squared distances, which keeps the same order as real distances without a square
    /// root. It stores the winner in raft and returns it, so an empty array leaves the previous
    /// raft in place.
    /// </summary>
    private Transform FindClosest(GameObject[] rafts)
    {
        float goal_distance = Mathf.Infinity;
        for (int i = 0; i < rafts.Length; i++)
        {
            Vector3 diff = (rafts[i].transform.position - transform.position);
            float curDistance = diff.sqrMagnitude;
            if (curDistance < goal_distance)
            {
                goal_distance = curDistance;
                raft = rafts[i].transform;
            }
        }

        return raft;
    }

    public void Attack()
    {
        RuntimeManager.PlayOneShot(FMODEvent_hit, transform.position);
        // Each hit first uses up hitsToHurt. Once it reaches 0, every later hit pushes the shark
        // two units back, plays a splash and stops the approach sound until the next raft attack
        // rolls a new count.
        if (hitsToHurt == 0)
        {
            animator.SetBool("SpearHit", true);
            hit = true;
            newPos = transform.position - transform.forward * 2;
            RuntimeManager.PlayOneShot(FMODEvent_splash, transform.position);
            StopMusic();
        }
        else
        {
            hitsToHurt--;
        }
    }

    public void Spikes()
    {
        if (spikes)
        {
            animator.SetBool("SpearHit", true);
            newPos = transform.position - transform.forward * 2;
            RuntimeManager.PlayOneShot(FMODEvent_splash, transform.position);
            StopMusic();
            spikes = false;
            hit = true;
            // The thorns' parent buildable is removed at the end of the frame, and spikes is
            // cleared so one contact acts only once.
            StartCoroutine(Destroy(spikesColl));
        }
    }

    public void SpearHit()
    {
        hit = false;
        animator.SetBool("SpearHit", false);
    }

    private void MakeDecision()
    {
        // Default wait before the next decision. The wander states override it with 3 or 5
        // seconds.
        timer = 2f;
        
        // A living player in the water always draws a chase, and the shark is made non-kinematic
        // so it can move under physics.
        if (!SimpleSingleton<Player>.Instance.fpsController.onRaft && !SimpleSingleton<Player>.Instance.IsDead())
        {
            SimpleSingleton<BaseUIManager>.Instance.sharkAttackIndicator.SetActive(true);
            cachedRigidBody.isKinematic = false;
            currentState = SharkState.SwimToPlayer;
        }
        else
        {
            SimpleSingleton<BaseUIManager>.Instance.sharkAttackIndicator.SetActive(false);
            cachedRigidBody.isKinematic = true;
            
            speed = 4;
            animator.SetBool("NomNom", false);
            FindClosest(GameObject.FindGameObjectsWithTag("Raft"));

            if (!SimpleSingleton<GameManager>.Instance.IsCreativeMode) //DON'T Attack in creative mode
            {
                // A raft attack starts only outside creative mode, when the roll passes and the
                // nearest raft is more than 15 units away. The shark therefore begins each attack
                // from a distance.
                if (UnityEngine.Random.Range(1, 150) <= attackChanceTarget && Vector3.Distance(raft.position, transform.position) > 15)
                {
                    hitsToHurt = UnityEngine.Random.Range(0, 3);
                    FindClosest(GameObject.FindGameObjectsWithTag("SharkAttackPoint"));
                    // FindClosest stored the nearest attack point in raft, which is reused here
                    // as the target.
                    attackPoint = raft;
                    if (attackPoint)
                    {
                        if (!SimpleSingleton<BaseUIManager>.Instance.sharkAttackIndicator.activeSelf)
                        {
                            SimpleSingleton<BaseUIManager>.Instance.sharkAttackIndicator.SetActive(true);
                        }
                        raftAttack = true;
                        cachedRigidBody.isKinematic = false;
                        return;
                    }
                }
            }


            // A shark 30 or more units from the player heads back toward the rafts before it
            // wanders.
            if (raft && Vector3.Distance(SimpleSingleton<Player>.Instance.fpsController.transform.position, transform.position) >= 30)
            {
                currentState = SharkState.SwimToRaft;
                return;
            }


            dir = UnityEngine.Random.Range(0, 2) > 0 ? true : false;
            // Otherwise it swims forward for 3 seconds, or turns left or right for 5 seconds.
            switch (UnityEngine.Random.Range(1, 4))
            {
                case 1:
                    currentState = SharkState.SwimForward;
                    timer = 3;
                    break;
                case 2:
                    currentState = SharkState.SwimLeft;
                    timer = 5;
                    break;
                case 3:
                    currentState = SharkState.SwimRight;
                    timer = 5;
                    break;
                case 4:
                    currentState = SharkState.SwimForward;
                    timer = 2;
                    break;
            }
        }
    }

    /// <summary>
    /// The removal goes through SaveLoadManager and is deferred to the end of the current frame
    /// rather than done inside the trigger callback.
    /// </summary>
    IEnumerator Destroy(GameObject other)
    {
        yield return new WaitForEndOfFrame();
        SimpleSingleton<SaveLoadManager>.Instance.RemoveBuildable(other);
    }

    /// <summary>
    /// Keeps netAttkProb at 0 for about 60 seconds, ticking once per second, and then resets the
    /// chance to 1 in 99.
    /// </summary>
    IEnumerator NetDestroyCD()
    {
        netAttkCD = 60;
        while (netAttkCD > 0)
        {
            netAttkCD--;
            yield return new WaitForSeconds(1f);
        }
        netAttkProb = 1;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Net"))
        {
            // Each net root rolls once until a different net is touched. A hit clears the net's
            // held item flags, starts the cooldown and removes the net's grandparent object.
            if (other.transform.root.gameObject != prevNet)
            {
                prevNet = other.transform.root.gameObject;
                if (UnityEngine.Random.Range(1, 100) <= netAttkProb)
                {
                    netAttkProb = 0;
                    StartCoroutine(NetDestroyCD());
                    if (other.transform.parent.GetComponent<ResourceNet>().propScript)
                    {
                        Pickable p = other.transform.parent.GetComponent<ResourceNet>().propScript;
                        p.goDown = false;
                        p.onRaft = false;
                        p.atNet = false;
                    }
                    StartCoroutine(Destroy(other.transform.parent.parent.gameObject));
                }
                else if (Math.Abs(netAttkCD) < 1)
                {
                    netAttkProb++;
                    if (netAttkProb == 25)
                    {
                        netAttkProb = 0;
                    }
                }
            }
        }

        if (other.CompareTag("Pickable"))
        {
            Pickable p = other.GetComponent<Pickable>();
            // Touched items get their shark flag set unless they are hooked.
            if (p && !p.Hooked && !p.shark)
            {
                p.shark = true;
            }
        }
        //Attack raft
        if (raftAttack)
        {
            // Uses Unity's clone names to find other floors, walls, windows, doors and nets. The
            // target floor itself is spared. Each match is removed a frame later, and the player's
            // supports are rechecked.
            if ((other.gameObject.name == "Floor(Clone)" && other.gameObject != attackPoint.root.gameObject) ||
                other.gameObject.name == "Wall(Clone)" || other.gameObject.name == "Window(Clone)" ||
                other.gameObject.name == "Door(Clone)" || other.gameObject.name == "ResourceNet(Clone)")
            {
                if (other.gameObject.name == "ResourceNet(Clone)" && other.transform.Find("web").GetComponent<ResourceNet>().propScript)
                {
                    Pickable p = other.transform.Find("web").GetComponent<ResourceNet>().propScript;
                    p.goDown = false;
                    p.onRaft = false;
                    p.atNet = false;
                }
                StartCoroutine(Destroy(other.gameObject));
                SimpleSingleton<Player>.Instance.fpsController.transform.GetComponent<CheckSupports>().checkNow = true;
            }
            if (other.gameObject.name == "thorns")
            {
                spikes = true;
                spikesColl = other.transform.parent.gameObject;
            }
        }
    }
}
