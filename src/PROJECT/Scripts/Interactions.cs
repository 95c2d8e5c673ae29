/*
 * Runs the first-person player's interactions on each frame: eating and drinking, sitting and
 * sleeping, picking up floating items, filling bottles, tending furnaces, watermakers, torches and
 * palm boxes, opening doors and chests, placing buildables on the raft and chopping them down with
 * the axe. Update is the entry point: unless a crafting, inventory or building window is open or
 * the game state is not InGame, it handles eating, casts rays from the camera, and picks a branch
 * from the hit object's layer, tag or name and the item in slot 0 of activeSlot.theirSlot. It then
 * runs HandleBuilding and, when destroyMode is set, the axe checks. Slot edits write the parallel
 * propID, quantity, propCond and maxStack arrays at index 0 and are usually followed by
 * SetID_in_that_cell and SaveLoadManager.UpdateSlots, so the held item and the saved inventory
 * stay in step. objectHit is shared by Update, HandleBuilding and the pickup helpers, so each of
 * them reads whatever the latest raycast stored there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using System.Linq;
using CyneVik;
using CyneVik.Utils;
using Raft;
using Raft.Enums;
using SmartLocalization;
using UnityStandardAssets.Characters.FirstPerson;

namespace PROJECT.Scripts
{
    /// <summary>
    /// A MonoBehaviour whose Update drives every interaction in this file. Its state is split
    /// between public flags that other scripts can read or set (isSleeping, isSitting, buildMode,
    /// canBuild, destroyMode) and private fields that carry results from one step or frame to the
    /// next, above all objectHit.
    /// </summary>
    public class Interactions : MonoBehaviour
    {
        private const Int32 PROPS_LAYER_MASK = -4227585;

        /// <summary>
        /// Length of the second raycast in Update. Pickable props and nearby water are accepted
        /// only within 2 units of the camera, which is half a unit shorter than the interaction
        /// ray.
        /// </summary>
        public const float DISTANCE_PICKUP_PROPS = 2f;

        /// <summary>
        /// Reach of Attack, of the Interactions-layer ray at the top of Update, of the fallback
        /// water ray and of the axe rays in destroy mode.
        /// </summary>
        public const float INTERACTION_RAY_LENGTH = 2.5f;

        public const float WATER_INTERACT_RAY_LENGTH = 2.5f;

        /// <summary>
        /// Set by Sleep and cleared only at the end of CamToChar, so it stays true for the whole
        /// bed sequence: the move to the bed, the closed and opened eyes, and the move back.
        /// </summary>
        public bool isSleeping;

        /// <summary>
        /// Set by Sit and cleared by CamToChar. While it is true, HandleEating uses the larger
        /// gains, the sit and chop buttons are not shown again, and Cancel or CancelAction in
        /// Update starts the return to the player.
        /// </summary>
        public bool isSitting;

        /// <summary>
        /// The currently held item. Every check in this file reads its slot through theirSlot at
        /// index 0, and DamageItem, SetButtons and itemHolder.SetID_in_that_cell are called on it
        /// after use or after a slot change.
        /// </summary>
        public ActiveItem activeSlot;
        
        /// <summary>
        /// Holds the transform hit by the most recent successful Attack ray. It is overwritten on
        /// each hit and left unchanged when the ray misses.
        /// </summary>
        private Transform attackTarget;

        /// <summary>
        /// World position of the CamPos child of the bed or table the player last used. CamToBed
        /// and CamToTable move the camera toward it, and bedCamRot holds the matching euler angles.
        /// </summary>
        private Vector3 bedCamPos;

        private Vector3 bedCamRot;

        /// <summary>
        /// True after HandleBuilding has run its build-mode path. When buildMode turns off, this
        /// flag makes the nearby BuildController triggers get deactivated once, not on every frame.
        /// </summary>
        private bool buildActive;

        private GameObject[] buildControllers;

        /// <summary>
        /// The item chosen through BuildOn. It selects the torch, spikes/net or raft placement path
        /// and the prefab taken from buildAbles.
        /// </summary>
        private ItemId buildItemId;

        /// <summary>
        /// Gates HandleBuilding. BuildOn sets it, and BuildUIOff clears it, together with canBuild.
        /// </summary>
        public bool buildMode;

        /// <summary>
        /// The camera's world position and euler angles at the moment the player clicked a bed or
        /// table. CamToChar moves the camera back to this pose before it re-parents the camera to
        /// the player.
        /// </summary>
        private Vector3 camPos;

        private Vector3 camRot;

        /// <summary>
        /// Required, together with an Action release that is not over UI, for any placement in
        /// HandleBuilding. Only BuildUIOff clears it here, and while it is false HandleBuilding
        /// shows the canNotBuilding panel.
        /// </summary>
        public bool canBuild;

        private bool chop;

        /// <summary>
        /// Lets the axe branch at the end of Update run. Most fall-through branches set it to true,
        /// the palm box branch clears it before deciding, and it keeps its last value from one
        /// frame to the next.
        /// </summary>
        public bool destroyMode;

        /// <summary>
        /// FMOD event paths chosen in the inspector. Awake turns each of them into an event
        /// instance, and the matching instance is started for chopping, opening a chest, drinking,
        /// eating and hammering.
        /// </summary>
        [FMODUnity.EventRef] public string FMODEvent_axe;

        [FMODUnity.EventRef] public string FMODEvent_chest_open;

        [FMODUnity.EventRef] public string FMODEvent_drink;

        [FMODUnity.EventRef] public string FMODEvent_eat;

        [FMODUnity.EventRef] public string FMODEvent_hammer;

        /// <summary>
        /// One reusable instance per sound, created once in Awake, so every start() call plays the
        /// same instance again instead of creating a new one.
        /// </summary>
        FMOD.Studio.EventInstance FMODEventInstance_axe;

        FMOD.Studio.EventInstance FMODEventInstance_chest_open;
        
        FMOD.Studio.EventInstance FMODEventInstance_drink;
        
        FMOD.Studio.EventInstance FMODEventInstance_eat;
        
        FMOD.Studio.EventInstance FMODEventInstance_hammer;

        /// <summary>
        /// Set by TakePickableProps while it looks for a slot with room for each prop. Update
        /// resets it to false at the end of every frame.
        /// </summary>
        private bool haveFreeSlot;

        /// <summary>
        /// Result of the last OverlapSphere in HandleBuilding. It is kept so that the controllers
        /// activated in build mode can be deactivated later, either when the aim leaves the raft or
        /// after buildMode turns off.
        /// </summary>
        private Collider[] hitColliders;

        private Int32 i;

        /// <summary>
        /// The pickable that last gave experience. Update compares the aimed object with it to
        /// decide addExp, so looking at the same object again yields no second reward.
        /// </summary>
        private GameObject lastPick;

        private Int32 p;

        /// <summary>
        /// The transform from the latest raycast. Update sets it before it calls TakePickableProps,
        /// and AddItem and AddAfterFullStack read their Pickable from it. HandleBuilding and the
        /// axe checks overwrite it later in the same frame.
        /// </summary>
        private Transform objectHit;

        /// <summary>
        /// WaveObjectMover on the root of the raft being aimed at. HandleBuilding disables it while
        /// it aligns a placement and enables it again before it leaves that branch.
        /// </summary>
        private WaveObjectMover wave;
        
        /// <summary>
        /// Whether the next AddItem(n, quantity, p) call awards experience. Update recomputes it
        /// each frame a pickable is aimed at, and AddItem clears it after the first award.
        /// </summary>
        private bool addExp = true;

        /// <summary>
        /// Enters or stays in build mode for the given item. After each placement HandleBuilding
        /// calls BuildUIOff and then this method, so buildMode is back on with the same item while
        /// canBuild stays false until something sets it again.
        /// </summary>
        public void BuildOn(ItemId id)
        {
            buildItemId = id;
            buildMode = true;
        }

        /// <summary>
        /// Leaves build mode. It hides the canBuilding panel, clears canBuild and clears buildMode,
        /// so on the next frame HandleBuilding takes its early-exit path and deactivates the nearby
        /// controllers.
        /// </summary>
        public void BuildUIOff()
        {
            BaseUIManager.Instance.canBuilding.SetActive(false);
            canBuild = false;
            buildMode = false;
        }

        /// <summary>
        /// Casts the interaction ray against every layer outside the global ignore mask. Any hit
        /// wears the held item unless the game is in creative mode, so a swing that hits something
        /// other than a shark still costs durability, while a miss costs nothing.
        /// </summary>
        public void Attack()
        {
            RaycastHit hit;
            if (Physics.Raycast(FpsCamera.transform.position, FpsCamera.transform.forward, out hit, INTERACTION_RAY_LENGTH, ~GameManager.Instance.globalIgnoreLayerMask))
            {
                attackTarget = hit.transform;
                // In creative mode the damage is skipped, but a shark that is hit is still
                // attacked.
                if (!GameManager.Instance.IsCreativeMode)
                    activeSlot.DamageItem();

                if (attackTarget.CompareTag("Shark"))
                    attackTarget.GetComponent<Shark>().Attack();
            }
        }

        /// <summary>
        /// Starts the bed sequence: player control is disabled and the arms play the Sleep pose.
        /// Then CamToBed, EyeClose, Wake, EyeOpen and CamToChar run in that order, each one
        /// starting the next.
        /// </summary>
        private void Sleep()
        {
            FpsController.enabled = false;
            isSleeping = true;
            // The table sequence in Sit uses the same Sleep animator flag. CamToChar clears it for
            // both sequences.
            ArmAnimator.anim.SetBool("Sleep", true);
            StartCoroutine(CamToBed());
        }

        /// <summary>
        /// Starts the table sequence. Unlike Sleep it hides the sit button and ends once CamToTable
        /// has finished, so the player stays seated until Update sees Cancel or CancelAction.
        /// </summary>
        private void Sit()
        {
            FpsController.enabled = false;
            isSitting = true;
            BaseUIManager.Instance.buttonSit.SetActive(false);
            ArmAnimator.anim.SetBool("Sleep", true);
            StartCoroutine(CamToTable());
        }

        /// <summary>
        /// Loops until the camera is at the target pose (AtPose).
        /// </summary>
        private IEnumerator CamToBed()//IEnumerator nearly the same as CamToChar
        {
            while (!AtPose(bedCamPos, bedCamRot))
            {
                // Moves by Time.deltaTime * 5 units and Time.deltaTime * 125 degrees per step.
                // With a step of 0.02 s that is 0.1 units and 2.5 degrees, so a camera 1 unit away
                // from the target needs about ten steps.
                FpsCamera.transform.position = Vector3.MoveTowards(FpsCamera.transform.position, bedCamPos, Time.deltaTime * 5f);
                Vector3 eulerAngles = FpsCamera.transform.eulerAngles;
                // MoveTowardsAngle takes the shorter way around, so a move from 350 to 10 degrees
                // passes through 0 and not back through 180.
                float x = Mathf.MoveTowardsAngle(eulerAngles.x, bedCamRot.x, Time.deltaTime * 125f);
                float y = Mathf.MoveTowardsAngle(eulerAngles.y, bedCamRot.y, Time.deltaTime * 125f);
                float z = Mathf.MoveTowardsAngle(eulerAngles.z, bedCamRot.z, Time.deltaTime * 125f);
                FpsCamera.transform.eulerAngles = new Vector3(x, y, z);
                yield return new WaitForFixedUpdate();
            }
            // The eyes close only once the camera has reached the bed pose, and EyeClose waits one
            // second before Wake so that the day change happens behind closed eyes.
            BaseUIManager.Instance.eyesAnimator.SetTrigger("Close");
            StartCoroutine(EyeClose());
        }

        /// <summary>
        /// Same motion as CamToBed but ends without a day skip; the player leaves through
        /// CancelAction/Cancel in Update, which runs CamToChar.
        /// </summary>
        private IEnumerator CamToTable()
        {
            while (!AtPose(bedCamPos, bedCamRot))
            {
                FpsCamera.transform.position = Vector3.MoveTowards(FpsCamera.transform.position, bedCamPos, Time.deltaTime * 5f);
                Vector3 eulerAngles = FpsCamera.transform.eulerAngles;
                float x = Mathf.MoveTowardsAngle(eulerAngles.x, bedCamRot.x, Time.deltaTime * 125f);
                float y = Mathf.MoveTowardsAngle(eulerAngles.y, bedCamRot.y, Time.deltaTime * 125f);
                float z = Mathf.MoveTowardsAngle(eulerAngles.z, bedCamRot.z, Time.deltaTime * 125f);
                FpsCamera.transform.eulerAngles = new Vector3(x, y, z);
                yield return new WaitForFixedUpdate();
            }
        }

        /// <summary>
        /// Within 0.05 units and a degree of the pose: the raft under the bed or table bobs on the
        /// waves between steps, so an exact match may never come.
        /// </summary>
        private bool AtPose(Vector3 pos, Vector3 rot)
        {
            // The camera's forward and up vectors are compared with the target rotation instead of
            // the raw euler angles, so two euler triples that describe the same rotation still
            // count as a match.
            Transform cam = FpsCamera.transform;
            Quaternion target = Quaternion.Euler(rot);
            return Vector3.Distance(cam.position, pos) < 0.05f && Vector3.Angle(cam.forward, target * Vector3.forward) < 1f && Vector3.Angle(cam.up, target * Vector3.up) < 1f;
        }

        /// <summary>
        /// Waits one second after the Close trigger and then calls Wake.
        /// </summary>
        private IEnumerator EyeClose()
        {
            yield return new WaitForSeconds(1f);
            Wake();
        }

        /// <summary>
        /// Advances the world to the next day and sets the cycle to 7. Because the bed check in
        /// Update accepts only cycle values from 18 to 23.99 or below 7, a cycle of exactly 7 rules
        /// out sleeping again straight away.
        /// </summary>
        private void Wake()
        {
            WeatherManager.Instance.NextDay();
            WeatherManager.Instance.cycle = 7f;

            // Opens the eyes, and one second later EyeOpen starts CamToChar, which returns control
            // to the player.
            BaseUIManager.Instance.eyesAnimator.SetTrigger("Open");
            StartCoroutine(EyeOpen());
        }

        /// <summary>
        /// Waits one second after the Open trigger and then starts the move back to the player.
        /// </summary>
        private IEnumerator EyeOpen()
        {
            yield return new WaitForSeconds(1f);
            StartCoroutine(CamToChar());
        }

        /// <summary>
        /// Used for both the bed and the table. It moves the camera back to camPos and camRot at
        /// the same rates as CamToBed, then restores the normal first-person setup.
        /// </summary>
        private IEnumerator CamToChar()//IEnumerator nearly the same as CamToBed
        {
            while (!AtPose(camPos, camRot))
            {
                FpsCamera.transform.position = Vector3.MoveTowards(FpsCamera.transform.position, camPos, Time.deltaTime * 5f);
                Vector3 eulerAngles = FpsCamera.transform.eulerAngles;
                float x = Mathf.MoveTowardsAngle(eulerAngles.x, camRot.x, Time.deltaTime * 125f);
                float y = Mathf.MoveTowardsAngle(eulerAngles.y, camRot.y, Time.deltaTime * 125f);
                float z = Mathf.MoveTowardsAngle(eulerAngles.z, camRot.z, Time.deltaTime * 125f);
                FpsCamera.transform.eulerAngles = new Vector3(x, y, z);
                yield return new WaitForFixedUpdate();
            }
            // The camera was parented to the bed or table when the sequence began. Re-parenting it
            // to the player and snapping it to local height 0.65 undoes that, even if the player's
            // body has drifted from the saved world pose.
            FpsCamera.transform.parent = transform;
            FpsCamera.transform.localPosition = new Vector3(0, 0.65f, 0);
            // SetButtons runs before the controller is enabled again, and both flags are cleared
            // last, so Update keeps treating the player as sitting or sleeping until the camera is
            // home.
            activeSlot.SetButtons();
            ArmAnimator.anim.SetBool("Sleep", false);
            FpsController.enabled = true;
            isSleeping = false;
            isSitting = false;
        }
        
        /// <summary>
        /// Shows the eat button only when the held item would help: fruit salad while food or water
        /// is below 0.95, cooked meat while food is below 0.95, a cup of water or a full clean
        /// bottle while water is below 0.95. The three cases are joined by ||, and each &amp;&amp;
        /// binds within its own case. Consuming happens on an Action release that is not over UI.
        /// When no case applies, the button is hidden, and the activeSelf check avoids hiding it on
        /// every frame.
        /// </summary>
        private void HandleEating()
        {
            // Handle Button on UI Pressed for Eating
            if (activeSlot.theirSlot.propID[0] == (Int32) ItemId.FruitSalad && 
                (Player.Instance.Stats.currentFood < 0.95f ||
                 Player.Instance.Stats.currentWater < 0.95f)  ||
                (activeSlot.theirSlot.propID[0] == (Int32) ItemId.CookedMeat && 
                 Player.Instance.Stats.currentFood < 0.95f) ||
                ((activeSlot.theirSlot.propID[0] == (Int32) ItemId.CupOfWater || 
                  activeSlot.theirSlot.propID[0] == (Int32) ItemId.FullBottleOfWater) && 
                 Player.Instance.Stats.currentWater < 0.95f))
            {
                BaseUIManager.Instance.buttonEat.SetActive(true);

                // Eat or drink only if the cursor is not over UI
                if (!MyUtils.IsClickUpUI() && InputManager.GetButtonUp("Action"))
                {
                    // Depending on the type of food or drink, we will do appropriate actions
                    switch (activeSlot.theirSlot.propID[0])
                    {
                        // Player eats Cooked Meat
                        case (Int32) ItemId.CookedMeat : FMODEventInstance_eat.start(); if (!isSitting)
                                {
                                    // Standing adds 0.2 food and sitting adds 0.35. Values above
                                    // the threshold are set to 1 so food never goes past full; for
                                    // example 0.7 becomes 0.9 standing, and 0.85 becomes 1.
                                    if (Player.Instance.Stats.currentFood <= 0.8f)
                                        Player.Instance.Stats.currentFood += 0.2f;
                                    else Player.Instance.Stats.currentFood = 1f;
                                }
                                else
                                {
                                    if (Player.Instance.Stats.currentFood <= 0.65f)
                                        Player.Instance.Stats.currentFood += 0.35f;
                                    else Player.Instance.Stats.currentFood = 1f;
                                }
                                // Meat costs 0.1 water, and the water value is held at 0 when that
                                // would make it negative; 0.05 becomes 0.
                                if (Player.Instance.Stats.currentWater >= 0.1f)
                                    Player.Instance.Stats.currentWater -= 0.1f;
                                else Player.Instance.Stats.currentWater = 0f;
                                // Uses one from the stack. When the stack reaches zero, the id and
                                // the stack limit are cleared so the slot reads as empty (propID
                                // 0) for every later check.
                                activeSlot.theirSlot.quantity[0]--;
                                if (activeSlot.theirSlot.quantity[0] == 0)
                                {
                                    activeSlot.theirSlot.propID[0] = 0;
                                    activeSlot.theirSlot.maxStack[0] = 0;
                                }
                                activeSlot.itemHolder.SetID_in_that_cell();
                                SaveLoadManager.Instance.UpdateSlots();
                                break;
                        // Player drinks Water from the Cup
                        case (Int32) ItemId.CupOfWater : FMODEventInstance_drink.start(); if (TutorialManager.Instance.watermakerWaitWhileDrinkWater) TutorialManager.Instance.watermakerWaitWhileDrinkWater = false;
                                // Standing adds 0.25 water and sitting adds 0.4, and the value is
                                // set to 1 when the increase would pass full.
                                if (!isSitting)
                                {
                                    if (Player.Instance.Stats.currentWater < 0.75f)
                                        Player.Instance.Stats.currentWater += 0.25f;
                                    else Player.Instance.Stats.currentWater = 1f;
                                }
                                else
                                {
                                    if (Player.Instance.Stats.currentWater < 0.6f)
                                        Player.Instance.Stats.currentWater += 0.4f;
                                    else Player.Instance.Stats.currentWater = 1f;
                                }
                                // Drinking leaves an empty cup that has lost 13 condition. A cup
                                // at 26 survives one drink at 13, and the next drink takes it to
                                // 0, which clears the slot completely.
                                activeSlot.theirSlot.propID[0] = (Int32) ItemId.EmptyCup;
                                activeSlot.theirSlot.propCond[0] -= 13;
                                if (activeSlot.theirSlot.propCond[0] <= 0)
                                {
                                    activeSlot.theirSlot.propID[0] = 0;
                                    activeSlot.theirSlot.quantity[0] = 0;
                                    activeSlot.theirSlot.propCond[0] = 0;
                                    activeSlot.theirSlot.maxStack[0] = 0;
                                }

                                activeSlot.itemHolder.SetID_in_that_cell();
                                SaveLoadManager.Instance.UpdateSlots();
                                break;
                        // Player Drinks from Bottle of Clean Water
                        case (Int32) ItemId.FullBottleOfWater : FMODEventInstance_drink.start(); if (!isSitting)
                                {
                                    // A clean bottle gives the same water as a cup, but it is
                                    // stacked by quantity, has no condition loss and does not
                                    // leave an empty bottle in this slot.
                                    if (Player.Instance.Stats.currentWater < 0.75f)
                                        Player.Instance.Stats.currentWater += 0.25f;
                                    else Player.Instance.Stats.currentWater = 1f;
                                }
                                else
                                {
                                    if (Player.Instance.Stats.currentWater < 0.6f)
                                        Player.Instance.Stats.currentWater += 0.4f;
                                    else Player.Instance.Stats.currentWater = 1f;
                                }
        
                                activeSlot.theirSlot.quantity[0]--;
                                if (activeSlot.theirSlot.quantity[0] == 0)
                                {
                                    activeSlot.theirSlot.propID[0] = 0;
                                    activeSlot.theirSlot.maxStack[0] = 0;
                                }
                                activeSlot.itemHolder.SetID_in_that_cell();
                                SaveLoadManager.Instance.UpdateSlots();
                                break;
                        // Player eats Fruit Salad and Drinks Water from it's contents
                        case (Int32) ItemId.FruitSalad : FMODEventInstance_eat.start(); FMODEventInstance_drink.start(); if (!isSitting)
                                {
                                    // Fruit salad gives both food and water. Standing gives 0.05
                                    // food and 0.1 water, and sitting gives 0.15 and 0.2; each
                                    // value is capped at 1 on its own.
                                    if (Player.Instance.Stats.currentFood < 0.95f)
                                        Player.Instance.Stats.currentFood += 0.05f;
                                    else Player.Instance.Stats.currentFood = 1f;
                                    if (Player.Instance.Stats.currentWater < 0.9f)
                                        Player.Instance.Stats.currentWater += 0.1f;
                                    else Player.Instance.Stats.currentWater = 1f;
                                }
                                else
                                {
                                    if (Player.Instance.Stats.currentFood < 0.85f)
                                        Player.Instance.Stats.currentFood += 0.15f;
                                    else Player.Instance.Stats.currentFood = 1f;
                                    if (Player.Instance.Stats.currentWater < 0.8f)
                                        Player.Instance.Stats.currentWater += 0.2f;
                                    else Player.Instance.Stats.currentWater = 1f;
                                }
                                // Uses one serving, and the slot is cleared when the last one is
                                // gone, the same way as for meat and clean water.
                                activeSlot.theirSlot.quantity[0]--;
                                if (activeSlot.theirSlot.quantity[0] == 0)
                                {
                                    activeSlot.theirSlot.propID[0] = 0;
                                    activeSlot.theirSlot.maxStack[0] = 0;
                                }
                                
                                activeSlot.itemHolder.SetID_in_that_cell();
                                SaveLoadManager.Instance.UpdateSlots();
                                break;
                    }
                }
            }
            else if (BaseUIManager.Instance.buttonEat.activeSelf)
                BaseUIManager.Instance.buttonEat.SetActive(false);
        }

        /// <summary>
        /// Runs every frame after the interaction rays. Outside build mode it deactivates the
        /// nearby build triggers once and returns. In build mode it activates the BuildTrigger
        /// controllers within 4 units, shows phantom placements where the camera points, and on an
        /// allowed Action release builds the item and registers it with SaveLoadManager. Torches
        /// attach to wall triggers, spikes and resource nets use their own ray, and every other
        /// buildable goes onto raft triggers.
        /// </summary>
        private void HandleBuilding()
        {
            if (!buildMode)
            {
                // The controllers found by the last OverlapSphere are deactivated here, and
                // buildActive is cleared so this loop runs only once after leaving build mode.
                if (buildActive)
                {
                    buildActive = false;
                    foreach (Collider hitCollider in hitColliders)
                        if (hitCollider.CompareTag("BuildController"))
                            hitCollider.GetComponent<BuildTrigger>().Deactivate();
                }
                return;
            }
            BaseUIManager.Instance.buildingPlan.SetActive(false);
            // The 'cannot build' panel follows canBuild on every build-mode frame.
            BaseUIManager.Instance.canNotBuilding.SetActive(!canBuild);

            //Disable Building if Slot is Empty
            if (activeSlot.theirSlot.propID[0] == 0)
                BuildUIOff();

            RaycastHit hit;
            // Every BuildController within 4 units of the camera is told which item is being
            // placed, and they are activated again on every frame in build mode.
            hitColliders = Physics.OverlapSphere(FpsCamera.transform.position, 4f);

            //Activate Build Controllers
            foreach (Collider hitCollider in hitColliders)
                if (hitCollider.CompareTag("BuildController"))
                    hitCollider.GetComponent<BuildTrigger>().Activate(buildItemId);

            //Torch Building
            if (buildItemId == ItemId.TorchWall)
            {
                // Wall torches only look for the WallTorch layer, up to 3.5 units away.
                if (Physics.Raycast(FpsCamera.transform.position, FpsCamera.transform.forward, out hit, 3.5f, LayerMask.GetMask("WallTorch")))
                {
                    objectHit = hit.transform;
                    // The raft's wave motion is paused and its root is turned to a fixed yaw of 25
                    // degrees, so the phantom and the new torch line up with the raft's rest
                    // orientation. Every path out of this branch enables the mover again.
                    wave = objectHit.root.GetComponent<WaveObjectMover>();
                    wave.enabled = false;
                    objectHit.root.eulerAngles = new Vector3(0f, 25f, 0f);
                    //Trigger
                    if (objectHit.gameObject.CompareTag("BuildTrigger"))
                    {
                        // The controller sits three levels above the trigger, and the BuildTrigger
                        // two levels above. These offsets follow the prefab's hierarchy, so they
                        // change if that hierarchy changes.
                        WallTorchController torchController = objectHit.parent.parent.parent.GetComponent<WallTorchController>();
                        // The right trigger is used only while hasTorches is neither 1 nor 3, and
                        // the left one only while it is neither 2 nor 3. AddTorch below receives 1
                        // for the right side and 2 for the left side.
                        if ((objectHit.name == "TorchTriggerRight" && torchController.hasTorches != 1 && torchController.hasTorches !=3) || 
                            (objectHit.name == "TorchTriggerLeft" && torchController.hasTorches != 2 && torchController.hasTorches !=3))
                        {
                            objectHit.parent.parent.GetComponent<BuildTrigger>().SetPhantomPos(objectHit);

                            //Phantoms
                            Dictionary<ItemId, GameObject>.ValueCollection phantoms = EntitiesManager.Instance.phantoms.Values;

                            //Build
                            if (!MyUtils.IsClickUpUI() && InputManager.GetButtonUp("Action") && canBuild)
                            {
                                // The hammer sounds and, unless in creative mode, the held tool is
                                // worn once per build click, before any phantom is checked.
                                FMODEventInstance_hammer.start();
                                if (!GameManager.Instance.IsCreativeMode)
                                    activeSlot.DamageItem();

                                // Every phantom with an enabled BoxCollider is built, and the
                                // torch side chosen by the trigger name gets its burn timer reset
                                // to burnTime before Init is called.
                                foreach (GameObject phantom in phantoms)
                                {
                                    if (phantom.GetComponent<BoxCollider>().enabled)
                                    {
                                        phantom.GetComponent<CheckFreeSpace>().Build();
                                        switch (objectHit.name)
                                        {
                                            case "TorchTriggerRight":
                                                torchController.AddTorch(1);
                                                torchController.timerR = torchController.burnTime;
                                                torchController.Init();
                                                break;
                                            case "TorchTriggerLeft":
                                                torchController.AddTorch(2);
                                                torchController.timerL = torchController.burnTime;
                                                torchController.Init();
                                                break;
                                        }
                                        // The wall torch state is saved and build mode is entered
                                        // again for the same item, so the player can keep placing
                                        // torches.
                                        SaveLoadManager.Instance.UpdateWallTorch();
                                        BuildOn(buildItemId);
                                    }
                                }
                            }
                            wave.enabled = true;
                        }
                        else
                        {
                            //Deactivate Build Controllers
                            if (buildControllers != null)
                                foreach (GameObject controller in buildControllers)
                                    controller.GetComponent<BuildTrigger>().Deactivate();

                            wave.enabled = true;
                        }
                    }
                    else
                    {
                        //Deactivate Build Controllers
                        if (buildControllers != null)
                            foreach (GameObject controller in buildControllers)
                                controller.GetComponent<BuildTrigger>().Deactivate();

                        wave.enabled = true;
                    }
                }
                else
                {
                    if (buildControllers != null)
                        foreach (GameObject controller in buildControllers)
                        {
                            BuildTrigger build_trigger = controller.GetComponent<BuildTrigger>();
                            if (build_trigger)
                                build_trigger.Deactivate();
                        }
                }
            }

            //Items Building
            else
            {
                // Spikes and resource nets are placed through a ray against the Spikes and Raft
                // layers. When that ray hits, this path sets buildActive and returns, so the
                // general raft path below does not run on that frame.
                if (buildItemId == ItemId.Spikes || buildItemId == ItemId.ResourceNet)
                {
                    if (Physics.Raycast(FpsCamera.transform.position, FpsCamera.transform.forward, out hit, 3.5f, LayerMask.GetMask("Spikes") | LayerMask.GetMask("Raft")))
                    {
                        objectHit = hit.transform;
                        // Wave motion is paused and the root rotation is fixed only when the ray
                        // hits a BuildTrigger. A hit on any other object on these layers leads to
                        // the unbuild branch instead.
                        if (objectHit.gameObject.CompareTag("BuildTrigger"))
                        {
                            wave = objectHit.root.GetComponent<WaveObjectMover>();
                            wave.enabled = false;
                            objectHit.root.eulerAngles = new Vector3(0f, 25f, 0f);
                            objectHit.parent.parent.GetComponent<BuildTrigger>().SetPhantomPos(objectHit);

                            //Build
                            if (!MyUtils.IsClickUpUI() && InputManager.GetButtonUp("Action") && canBuild)
                            {
                                FMODEventInstance_hammer.start();
                                if (!GameManager.Instance.IsCreativeMode)
                                    activeSlot.DamageItem();

                                // Before the build, the raft root is set to a yaw of 25 degrees
                                // and a height of 1 with x and z kept, so that bobbing has no
                                // effect on the stored placement.
                                objectHit.root.eulerAngles = new Vector3(0f, 25f, 0f);
                                objectHit.root.position = new Vector3(objectHit.root.position.x, 1, objectHit.root.position.z);
                                // One prefab instance is created per click, and then takes its
                                // position from the trigger and its rotation from whichever
                                // phantom has an enabled collider.
                                GameObject newBuild = Instantiate(buildAbles[buildItemId]);
                                foreach (var phantom in GameObject.FindGameObjectsWithTag("Phantom"))
                                {
                                    if (phantom.GetComponent<BoxCollider>().enabled)
                                    {
                                        phantom.GetComponent<CheckFreeSpace>().Build();

                                        newBuild.transform.position = objectHit.position;
                                        newBuild.transform.eulerAngles =
                                            new Vector3(0f, newBuild.transform.eulerAngles.y, 0f);
                                        newBuild.transform.rotation = phantom.transform.rotation;

                                        // Parenting to the raft root makes the new piece move with
                                        // the raft, and AddNewBuildable records it for saving.
                                        newBuild.transform.parent = objectHit.root;

                                        SaveLoadManager.Instance.AddNewBuildable(buildItemId, newBuild.transform);
                                    }
                                }
                                // The same BuildUIOff and BuildOn pair is used after every
                                // placement: build mode continues with the same item while
                                // canBuild is reset.
                                BuildUIOff();
                                BuildOn(buildItemId);
                            }
                            wave.enabled = true;
                        }
                        else
                        {
                            //Unbuild
                            if (buildControllers != null)
                                if (!objectHit.gameObject.CompareTag("BuildTrigger"))
                                    foreach (GameObject controller in buildControllers)
                                        controller.GetComponent<BuildTrigger>().Deactivate();
                        }
                        buildActive = true;
                        return;
                    }
                }

                // The general path for all other buildables, using a 3.5-unit ray against the Raft
                // layer. The raft's wave motion is paused and its yaw fixed at 25 degrees while
                // the player aims, and wave motion is enabled again at the end of this branch.
                if (Physics.Raycast(FpsCamera.transform.position, FpsCamera.transform.forward, out hit, 3.5f, LayerMask.GetMask("Raft")))
                {
                    objectHit = hit.transform;
                    wave = objectHit.root.GetComponent<WaveObjectMover>();
                    wave.enabled = false;
                    objectHit.root.eulerAngles = new Vector3(0f, 25f, 0f);
                    
                    //Trigger
                    if (objectHit.gameObject.CompareTag("BuildTrigger"))
                    {
                        objectHit.parent.parent.GetComponent<BuildTrigger>().SetPhantomPos(objectHit);

                        //Phantoms
                        Dictionary<ItemId, GameObject>.ValueCollection phantoms = EntitiesManager.Instance.phantoms.Values;
                        // Stairs, watermaker, fireplace, chest, bed and table can be turned with
                        // the scroll wheel before they are placed. Stairs, bed and table turn in
                        // 90-degree steps, the others in 45-degree steps.
                        ItemId[] rotateAblesByObject = {ItemId.Stairs, ItemId.Watermaker, ItemId.Fireplace, ItemId.Chest, ItemId.Bed, ItemId.Table};
                        ItemId[] bedTable = {ItemId.Stairs, ItemId.Bed, ItemId.Table};

                        if (rotateAblesByObject.InArray(buildItemId))
                        {
                            float scroll = InputManager.GetAxis(("Mouse ScrollWheel"));

                            //Scroll Wheel to Rotate
                            if (scroll < 0f)
                                objectHit.localEulerAngles +=  bedTable.InArray(buildItemId) ? new Vector3(0f, 90f, 0f) : new Vector3(0f, 45f, 0f);
                            else if (scroll > 0f)
                                objectHit.localEulerAngles +=  bedTable.InArray(buildItemId) ? new Vector3(0f, -90f, 0f) : new Vector3(0f, -45f, 0f);
                        }

                        //Build
                        if (!MyUtils.IsClickUpUI() && InputManager.GetButtonUp("Action") && canBuild)
                        {
                            FMODEventInstance_hammer.start();
                            if (!GameManager.Instance.IsCreativeMode)
                                activeSlot.DamageItem();

                            objectHit.root.eulerAngles = new Vector3(0f, 25f, 0f);
                            objectHit.root.position = new Vector3(objectHit.root.position.x, 1, objectHit.root.position.z);


                            //Set parent for build
                            Transform parentTransform = null;

                            //Set parent for walls/floors else it will scale with foundation
                            if (buildItemId != ItemId.Floor)
                                parentTransform = objectHit.parent.parent.parent;

                            Transform newBuild = Instantiate(buildAbles[buildItemId]).transform;
                            newBuild.SetParent(parentTransform, true);

                            //Give build precision with parent
                            if (buildItemId == ItemId.Bed || buildItemId == ItemId.Table)
                            {
                                // Bed and table copy the trigger's local offset and rotation, so
                                // they line up exactly with the foundation they snap to.
                                newBuild.localPosition = Vector3.zero;
                                newBuild.localEulerAngles = objectHit.localEulerAngles;
                            }

                            foreach (GameObject phantom in phantoms)
                            {
                                if (phantom.GetComponent<BoxCollider>().enabled)
                                {
                                    phantom.GetComponent<CheckFreeSpace>().Build();

                                    //if not locked position with phantom
                                    if (buildItemId == ItemId.Floor)
                                    {
                                        // A floor goes to the phantom's x and z at height 1. A bed
                                        // keeps the local position set above. Every other item
                                        // takes the phantom's position, and all of them then take
                                        // the phantom's rotation.
                                        newBuild.position = new Vector3(phantom.transform.position.x, 1, phantom.transform.position.z);
                                        newBuild.eulerAngles = new Vector3(0f, 25f, 0f);
                                    }
                                    else if (buildItemId != ItemId.Bed)
                                    {
                                        newBuild.position = phantom.transform.position;
                                        newBuild.eulerAngles = new Vector3(0f, newBuild.eulerAngles.y, 0f);
                                    }

                                    newBuild.rotation = phantom.transform.rotation;

                                    ItemId[] _rotableYArray =
                                    {
                                        ItemId.Watermaker, ItemId.Fireplace, ItemId.Chest
                                    };

                                    // Watermaker, fireplace and chest reset the trigger's local Y
                                    // angle to 0 after they are built, so the next placement
                                    // starts without the rotation scrolled in for this one.
                                    if (_rotableYArray.InArray(buildItemId))
                                        objectHit.transform.localEulerAngles = new Vector3(objectHit.transform.localEulerAngles.x, 0, objectHit.transform.localEulerAngles.z);
                                }
                            }
                            // The new piece is registered for saving once, after the phantom loop,
                            // and build mode is then entered again for the same item.
                            SaveLoadManager.Instance.AddNewBuildable(buildItemId, newBuild);
                            BuildUIOff();
                            BuildOn(buildItemId);
                        }
                    }
                    else
                    {
                        //Unbuild
                        if (!objectHit.gameObject.CompareTag("BuildTrigger"))
                            foreach (Collider hitCollider in hitColliders)
                                if (hitCollider.CompareTag("BuildController"))
                                    hitCollider.GetComponent<BuildTrigger>().Deactivate();
                    }
                    wave.enabled = true;
                }
                else
                {
                    // When the raft ray misses, objectHit is cleared and every controller from
                    // this frame's overlap is deactivated, so no phantom stays visible while the
                    // player looks away from the raft.
                    objectHit = null;
                    //Deactivate Build Controllers
                    foreach (Collider hitCollider in hitColliders)
                        if (hitCollider.CompareTag("BuildController"))
                            hitCollider.GetComponent<BuildTrigger>().Deactivate();
                }
            }
            // Marks that the build-mode path has run, so the exit branch at the top will
            // deactivate the controllers once build mode ends.
            buildActive = true;
        }

        /// <summary>
        /// Adds quantity of propId to the inventory and returns true once all of it has been
        /// placed. The first pass only tops up existing stacks of the same id. The second pass also
        /// accepts empty slots and puts the whole remaining amount into the first empty one. When
        /// it returns false, the slots it has already filled keep what they received.
        /// </summary>
        public bool AddItem(Int32 propId, Int32 quantity)
        {
            Int32 remainingQuantity = quantity;

            foreach (Pickable item in PlayerInventory.inventory)
            {
                if (item.propID[0] != propId)
                    continue;

                // Example: an item outside the equipment list, with 45 of 50 in a slot, and 12 to
                // add. The space is 5, so 5 go in here and the remaining 7 go on to the next slot
                // or to the second pass.
                Int32 spaceInSlot = item.maxStack[0] - item.quantity[0];
                if (spaceInSlot <= 0)
                    continue;

                Int32 amountToFill = Mathf.Min(remainingQuantity, spaceInSlot);
                remainingQuantity -= amountToFill;
            
                // Обновление данных ячейки
                Boolean isEquipment = Array.IndexOf(new[] { (Int32)ItemId.iBackpack, (Int32)ItemId.iShirt, (Int32)ItemId.Axe, (Int32)ItemId.Spear, (Int32)ItemId.EmptyBottle, (Int32)ItemId.EmptyCup, (Int32)ItemId.FullBottleOfDirtyWater, (Int32)ItemId.iBoots }, propId) > -1;
                item.propID[0] = propId;
                // Equipment ids start at condition 100 with a stack limit of 1. Every other item
                // gets condition 0 and a limit of at least 50, raised to the new quantity if that
                // is larger.
                item.propCond[0] = isEquipment ? 100 : 0;
                item.quantity[0] += amountToFill;
                item.maxStack[0] = isEquipment ? 1 : Mathf.Max(50, item.quantity[0]);
                
                // Returns as soon as nothing is left, so later slots are never touched.
                if (remainingQuantity == 0)
                    return true;
            }

            foreach (Pickable item in PlayerInventory.inventory)
            {
                Int32 spaceInSlot = item.maxStack[0] - item.quantity[0];
                // In the second pass a slot is accepted if it is empty, or if it holds the same id
                // with room left. The && binds tighter than ||, so an empty slot qualifies
                // whatever spaceInSlot reads.
                if (item.propID[0] == 0 || item.propID[0] == propId && spaceInSlot > 0)
                {
                    Int32 amountToFill = Mathf.Min(remainingQuantity, spaceInSlot);
                    // An empty slot takes everything that is left in one go. With 7 remaining,
                    // that slot gets quantity 7 and, for a non-equipment item, a stack limit of
                    // 50.
                    if (item.propID[0] == 0)
                        amountToFill = remainingQuantity;
                    remainingQuantity -= amountToFill;
            
                    Boolean isEquipment = Array.IndexOf(new[] { (Int32)ItemId.iBackpack, (Int32)ItemId.iShirt, (Int32)ItemId.Axe, (Int32)ItemId.Spear, (Int32)ItemId.EmptyBottle, (Int32)ItemId.EmptyCup, (Int32)ItemId.FullBottleOfDirtyWater, (Int32)ItemId.iBoots }, propId) > -1;
                    item.propID[0] = propId;
                    item.propCond[0] = isEquipment ? 100 : 0;
                    item.quantity[0] += amountToFill;
                    item.maxStack[0] = isEquipment ? 1 : Mathf.Max(50, item.quantity[0]);

                    if (remainingQuantity == 0)
                        return true;
                }
            }

            // Reached only when both passes run out of suitable slots before the whole quantity is
            // placed.
            return false;
        }

        /// <summary>
        /// Copies the id, condition and stack limit of entry p of the Pickable on objectHit into
        /// inventory slot n, and adds quantity to that slot. objectHit must still be the pickable
        /// being taken when this runs.
        /// </summary>
        public void AddItem(Int32 n, Int32 quantity, Int32 p)
        {
            // Обновление данных ячейки
            PlayerInventory.inventory[n].propID[0] = objectHit.GetComponent<Pickable>().propID[p];
            PlayerInventory.inventory[n].propCond[0] = objectHit.GetComponent<Pickable>().propCond[p];
            PlayerInventory.inventory[n].quantity[0] += quantity;
            PlayerInventory.inventory[n].maxStack[0] = objectHit.GetComponent<Pickable>().maxStack[p];

            // Grants 2 experience only on the first add for a newly aimed pickable. lastPick
            // records that object so Update keeps addExp false while the player stays on it.
            if (addExp)
            {
                lastPick = objectHit.gameObject;
                Player.Instance.Stats.AddExp(2);
                addExp = false;
            }
        }

        /// <summary>
        /// Places overflow from a full stack; it walks using the field i, which is reset to 0 after
        /// each placement and when the walk ends without one.
        /// </summary>
        public void AddAfterFullStack(Int32 newQuantity, Int32 n)
        {
            // Tries slots one at a time, starting from the current value of the field i. The first
            // empty slot takes the overflow. A slot with the same id and room either takes all of
            // it or is filled, and the rest goes into a recursive call.
            Pickable pickableScript = objectHit.GetComponent<Pickable>();
            foreach (Pickable item in PlayerInventory.inventory)
            {
                if (i < PlayerInventory.inventory.Length)
                {
                    if (PlayerInventory.inventory[i].propID[0] == 0)
                    {
                        AddItem(i, newQuantity, n);
                        if (Hook.parent == objectHit)
                            Hook.parent = null;

                        ArmAnimator.anim.SetBool("Take", true);
                        pickableScript.taking = true;
                        i = 0;
                        break;
                    }
                    // Example: the slot at i holds 18 of 20 and 5 are left over. 5 is more than
                    // the 2 free, so the slot is set to 20 and the recursive call receives 3.
                    // Because that slot is now full it is skipped, and the search moves on from
                    // there.
                    if (PlayerInventory.inventory[i].propID[0] == pickableScript.propID[n] && PlayerInventory.inventory[i].quantity[0] < PlayerInventory.inventory[i].maxStack[0])
                    {
                        if (newQuantity > (PlayerInventory.inventory[i].maxStack[0] - PlayerInventory.inventory[i].quantity[0]))
                        {
                            Int32 extraQuantity = newQuantity - (PlayerInventory.inventory[i].maxStack[0] - PlayerInventory.inventory[i].quantity[0]);
                            PlayerInventory.inventory[i].quantity[0] = PlayerInventory.inventory[i].maxStack[0];
                            AddAfterFullStack(extraQuantity, n);
                            if (Hook.parent == objectHit)
                                Hook.parent = null;

                            ArmAnimator.anim.SetBool("Take", true);
                            pickableScript.taking = true;
                            i = 0;
                            break;
                        }
                        // The overflow fits in this slot, so AddItem adds it and also copies the
                        // pickable's id, condition and stack limit.
                        AddItem(i, newQuantity, n);
                        if (Hook.parent == objectHit)
                            Hook.parent = null;

                        ArmAnimator.anim.SetBool("Take", true);
                        pickableScript.taking = true;
                        i = 0;
                        break;
                    }
                }
                else if (i == PlayerInventory.inventory.Length)
                {
                    i = 0;
                    break;
                }
                i++;
            }
            i = 0;
        }

        /// <summary>
        /// These properties are read from Player.Instance on each access, so the camera,
        /// controller, animator, inventory and hook are never cached here.
        /// </summary>
        private FirstPersonController FpsController => Player.Instance.fpsController;

        private Camera FpsCamera => Player.Instance.fpsCamera;

        private ArmsAnimator ArmAnimator => Player.Instance.armsAnimator;

        private Inventory PlayerInventory => Player.Instance.inventory;

        private Transform Hook => Player.Instance.hook.transform;

        /// <summary>
        /// Set by the Chest branch of Update on every frame a chest is aimed at, so it names the
        /// chest that was last looked at when the ChestInventory state is entered.
        /// </summary>
        public Chest OpenedChest { get; set; }

        /// <summary>
        /// Prefabs used for building, looked up by ItemId through EntitiesManager.
        /// </summary>
        private Dictionary<ItemId,GameObject> buildAbles => EntitiesManager.Instance.itemPrefabs;

        /// <summary>
        /// Creates each FMOD instance once from its event path. Any start() call in this class uses
        /// these instances, so it depends on Awake having run first.
        /// </summary>
        void Awake() {
            FMODEventInstance_axe = FMODUnity.RuntimeManager.CreateInstance(FMODEvent_axe);
            FMODEventInstance_hammer = FMODUnity.RuntimeManager.CreateInstance(FMODEvent_hammer);
            FMODEventInstance_eat = FMODUnity.RuntimeManager.CreateInstance(FMODEvent_eat);
            FMODEventInstance_drink = FMODUnity.RuntimeManager.CreateInstance(FMODEvent_drink);
            FMODEventInstance_chest_open = FMODUnity.RuntimeManager.CreateInstance(FMODEvent_chest_open);
        }
        
        /// <summary>
        /// Takes an advertisement ShowResult. Finished, Failed and Skipped all lead to Wake, so the
        /// day advances whatever happened to the ad. Any other value throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private void HandleShowResult(ShowResult result)
        {
            switch (result)
            {
                case ShowResult.Finished:
                    Wake();
                    break;
                case ShowResult.Failed:
                    Wake();
                    break;
                case ShowResult.Skipped:
                    Wake();
                    break;
                default:
                    throw new ArgumentOutOfRangeException("result", result, null);
            }
        }

        /// <summary>
        /// Runs once per frame while the game is InGame and none of the crafting, inventory or
        /// building windows is open. The order is: spear attack animation, sit cancel, eating, one
        /// interaction raycast chain, building, then chopping. The raycast chain stops at the first
        /// ray that hits, and each branch sets the eat, interact, sit and chop buttons for this
        /// frame.
        /// </summary>
        void Update()
        {
            // While a window is open or the state is not InGame, nothing below runs, not even
            // building or the reset of haveFreeSlot.
            if (BaseUIManager.Instance.CraftingWindow.IsOpenWindow() || BaseUIManager.Instance.InventoryWindow.IsOpenWindow() || BaseUIManager.Instance.BuildingWindow.IsOpenWindow() || GameManager.Instance.gameState != GameManager.GameState.InGame)
                return;
            
            //Attack
            if (activeSlot.theirSlot.propID[0] == (Int32) ItemId.Spear)
                ArmAnimator.anim.SetBool("Attack", InputManager.GetButton("Action"));

            //Sitting State alternative (For table crafting)
            if (isSitting)
            {
                // Leaving the seat starts CamToChar at once. Both cancel buttons are accepted.
                if (InputManager.GetButtonUp("CancelAction") || InputManager.GetButtonUp("Cancel"))
                    StartCoroutine(CamToChar());
            }

            HandleEating();

            RaycastHit hit;
            // First ray: Interactions layer, 2.5 units. Only objects tagged Interactable are
            // handled, and the transform name picks the branch.
            if(Physics.Raycast(FpsCamera.transform.position, FpsCamera.transform.forward, out hit, INTERACTION_RAY_LENGTH, LayerMask.GetMask("Interactions")))
            {
                objectHit = hit.transform;
                if(objectHit.CompareTag("Interactable"))
                {
                    // Table and chair share the CamPos child of their common parent. The sit
                    // button is shown only while the player is not already seated.
                    if(objectHit.name == "table" || objectHit.name == "chair")
                    {
                        if (!BaseUIManager.Instance.buttonSit.activeSelf && !isSitting)
                            BaseUIManager.Instance.buttonSit.SetActive(true);

                        if (!MyUtils.IsClickUpUI() && InputManager.GetButtonUp("Action"))
                        {
                            // Both the target pose and the current camera pose are saved before
                            // the camera is parented to the furniture, so CamToChar can return to
                            // the exact spot.
                            bedCamPos = objectHit.parent.Find("CamPos").position;
                            bedCamRot = objectHit.parent.Find("CamPos").eulerAngles;
                            camPos = FpsCamera.transform.position;
                            camRot = FpsCamera.transform.eulerAngles;
                            FpsCamera.transform.parent = objectHit.parent;
                            Sit();
                        }
                    }
                    else if(objectHit.name == "bed")
                    {
                        // Clicking a bed always saves the poses, but sleeping starts only at
                        // night.
                        if (!MyUtils.IsClickUpUI() && InputManager.GetButtonUp("Action"))
                        {
                            bedCamPos = objectHit.Find("CamPos").position;
                            bedCamRot = objectHit.Find("CamPos").eulerAngles;
                            camPos = FpsCamera.transform.position;
                            camRot = FpsCamera.transform.eulerAngles;
                            // Night means cycle values from 18 to 23.99, or below 7. For example,
                            // a cycle of 20 or 3 allows sleeping and a cycle of 10 does not. The
                            // camera is parented to the bed itself, not to its parent.
                            if (WeatherManager.Instance.cycle >= 18 && WeatherManager.Instance.cycle <= 23.99f || WeatherManager.Instance.cycle < 7)
                            {
                                FpsCamera.transform.parent = objectHit;
                                Sleep();
                            }
                        }
                    }
                    else if(objectHit.name == "FloorTorchInteractionTrigger")
                    {
                        // The floor torch branch has three cases: light it with oil, use an oiled
                        // torch, or, with neither, show the floor torch tutorial on click.
                        FloorTorch floorTorch_Script = objectHit.parent.GetComponent<FloorTorch>();
                        if(floorTorch_Script.gotFat == false && activeSlot.theirSlot.propID[0] == (Int32) ItemId.Oil)
                        {
                            BaseUIManager.Instance.buttonInteract.SetActive(true);
                            if (!MyUtils.IsClickUpUI() && InputManager.GetButtonUp("Action"))
                            {
                                // Oiling a floor torch turns the oil back into an empty cup and
                                // wears it by 13; at 13 or less it breaks and the slot is cleared.
                                floorTorch_Script.UseTorch(1);
                                activeSlot.theirSlot.propID[0] = (Int32) ItemId.EmptyCup;
                                activeSlot.theirSlot.propCond[0] -= 13;
                                if (activeSlot.theirSlot.propCond[0] <= 0)
                                {
                                    activeSlot.theirSlot.propID[0] = 0;
                                    activeSlot.theirSlot.quantity[0] = 0;
                                    activeSlot.theirSlot.propCond[0] = 0;
                                    activeSlot.theirSlot.maxStack[0] = 0;
                                }
                                BaseUIManager.Instance.buttonInteract.SetActive(false);
                                activeSlot.itemHolder.SetID_in_that_cell();
                                SaveLoadManager.Instance.UpdateSlots();
                            }

                        }
                        else if(floorTorch_Script.gotFat == true)
                        {
                            // Once the torch has fat, the button calls UseTorch(2) with any item
                            // held.
                            BaseUIManager.Instance.buttonInteract.SetActive(true);
                            if (!MyUtils.IsClickUpUI() && InputManager.GetButtonUp("Action"))
                            {
                                floorTorch_Script.UseTorch(2);
                                BaseUIManager.Instance.buttonInteract.SetActive(false);
                            }
                        }
                        else 
                        {
                            BaseUIManager.Instance.buttonInteract.SetActive(true);
                            if (!MyUtils.IsClickUpUI() && InputManager.GetButtonUp("Action"))
                                TutorialManager.Instance.floorTorchTutor.SetActive(true);
                        }
                    }
                    else if(objectHit.name == "r_torch_interact_trigger")
                    {
                        // The interact trigger is two levels below its WallTorchController. The
                        // button is offered only while the burn timer for that side is above zero.
                        WallTorchController torchController = objectHit.parent.parent.GetComponent<WallTorchController>();
                        if(torchController.timerR > 0)
                        {
                            if (!BaseUIManager.Instance.buttonInteract.activeSelf)
                                BaseUIManager.Instance.buttonInteract.SetActive(true);

                            if (!MyUtils.IsClickUpUI() && InputManager.GetButtonUp("Action"))
                                torchController.UseTorch(1);
                        }
                    }
                    else if(objectHit.name == "l_torch_interact_trigger")
                    {
                        // The left side mirrors the right one, using timerL and UseTorch(2).
                        WallTorchController torchController = objectHit.parent.parent.GetComponent<WallTorchController>();
                        if(torchController.timerL > 0)
                        {
                            BaseUIManager.Instance.buttonInteract.SetActive(true);
                            if (!MyUtils.IsClickUpUI() && InputManager.GetButtonUp("Action"))
                                torchController.UseTorch(2);
                        }
                    }
                    else if (objectHit.name == "Box")
                    {
                        // destroyMode starts false here, so the axe cannot chop the box while one
                        // of its three planting steps is offered. It becomes true in the last else
                        // branch, when nothing can be added.
                        destroyMode = false;
                        // A palm box goes through three steps: dirt first, then a coconut seed,
                        // then dirty water. The seed and the water each require dirt to be in
                        // place already.
                        PalmBox palmBoxScript = objectHit.GetComponent<PalmBox>();
                        if (activeSlot.theirSlot.propID[0] == (Int32) ItemId.Dirt && !palmBoxScript.gotDirt)
                        {
                            BaseUIManager.Instance.buttonInteract.SetActive(true);
                            if (!MyUtils.IsClickUpUI() && InputManager.GetButtonUp("Action"))
                            {
                                // Each planting step uses one unit from the held stack, saves the
                                // PalmBox entities and calls Use so the box updates its state.
                                palmBoxScript.gotDirt = true;
                                activeSlot.theirSlot.quantity[0]--;
                                if (activeSlot.theirSlot.quantity[0] == 0)
                                {
                                    activeSlot.theirSlot.propID[0] = 0;
                                    activeSlot.theirSlot.maxStack[0] = 0;
                                }
                                activeSlot.itemHolder.SetID_in_that_cell();
                                SaveLoadManager.Instance.UpdateSlots();
                                // Besides UpdateSlots, the palm box state is saved explicitly
                                // through Save with the PalmBox entity type.
                                SaveLoadManager.Instance.Save((Int32) EntityType.PalmBox, true);
                                palmBoxScript.Use();
                            }
                        }
                        else if (activeSlot.theirSlot.propID[0] == (Int32) ItemId.CoconutSeed && !palmBoxScript.gotSeeds && palmBoxScript.gotDirt)
                        {
                            BaseUIManager.Instance.buttonInteract.SetActive(true);
                            if (!MyUtils.IsClickUpUI() && InputManager.GetButtonUp("Action"))
                            {
                                palmBoxScript.gotSeeds = true;
                                activeSlot.theirSlot.quantity[0]--;
                                if (activeSlot.theirSlot.quantity[0] == 0)
                                {
                                    activeSlot.theirSlot.propID[0] = 0;
                                    activeSlot.theirSlot.maxStack[0] = 0;
                                }
                                activeSlot.itemHolder.SetID_in_that_cell();
                                SaveLoadManager.Instance.UpdateSlots();
                                SaveLoadManager.Instance.Save((Int32) EntityType.PalmBox, true);
                                palmBoxScript.Use();
                            }
                        }
                        else if (activeSlot.theirSlot.propID[0] == (Int32) ItemId.FullBottleOfDirtyWater && !palmBoxScript.wet && palmBoxScript.gotDirt)
                        {
                            BaseUIManager.Instance.buttonInteract.SetActive(true);
                            if (!MyUtils.IsClickUpUI() && InputManager.GetButtonUp("Action"))
                            {
                                // Watering wears the dirty bottle, and DamageItem runs only
                                // outside creative mode. If the bottle's condition is still 1 or
                                // more afterwards, it becomes an empty bottle; otherwise the slot
                                // is cleared.
                                palmBoxScript.wet = true;
                                if (!GameManager.Instance.IsCreativeMode)
                                    activeSlot.DamageItem();
                                    
                                if (activeSlot.theirSlot.propCond[0] >= 1)
                                {
                                    activeSlot.theirSlot.propID[0] = (Int32) ItemId.EmptyBottle;
                                    activeSlot.theirSlot.quantity[0] = 1;
                                    activeSlot.theirSlot.maxStack[0] = 1;
                                }
                                else
                                {
                                    activeSlot.theirSlot.propID[0] = 0;
                                    activeSlot.theirSlot.propCond[0] = 0;
                                    activeSlot.theirSlot.quantity[0] = 0;
                                    activeSlot.theirSlot.maxStack[0] = 0;
                                }
                                activeSlot.itemHolder.SetID_in_that_cell();
                                SaveLoadManager.Instance.UpdateSlots();
                                SaveLoadManager.Instance.Save((Int32) EntityType.PalmBox, true);
                                palmBoxScript.Use();
                            }
                        }
                        else
                        {
                            destroyMode = true;
                            BaseUIManager.Instance.buttonInteract.SetActive(false);
                        }
                    }
                    else if(objectHit.name == "DoorBox")
                    {
                        // Doors need no held item. Their button is turned on only when it is not
                        // already active.
                        if (!BaseUIManager.Instance.buttonInteract.activeSelf)
                            BaseUIManager.Instance.buttonInteract.SetActive(true);
                            
                        if (!MyUtils.IsClickUpUI() && InputManager.GetButtonUp("Action"))
                            objectHit.GetComponent<Door>().Action();
                    }
                    else if(objectHit.name == "Chest")
                    {
                        // Show Interaction button
                        BaseUIManager.Instance.buttonInteract.SetActive(true);
                        // The button shows and OpenedChest is updated as soon as the chest is
                        // aimed at, so that by the time the state changes the chest inventory can
                        // read which chest to show.
                        OpenedChest = objectHit.GetComponent<Chest>();

                        // if click Action-button, open 
                        if (!MyUtils.IsClickUpUI() && InputManager.GetButtonUp("Action"))
                        {
                            FMODEventInstance_chest_open.start();
                            // Opening a chest switches the game state, and the early return at the
                            // top of Update then stops further interactions while the chest is
                            // open.
                            GameManager.Instance.ChangeState(GameManager.GameState.ChestInventory);
                        }
                    }
                    else if(objectHit.name == "Furnace" && (activeSlot.theirSlot.propID[0] == (Int32) ItemId.RawMeat || activeSlot.theirSlot.propID[0] == (Int32) ItemId.RawFish || activeSlot.theirSlot.propID[0] == (Int32) ItemId.Wood))
                    {
                        // Feeding the furnace. Wood is accepted when the fire has none, and raw
                        // meat or fish when foodType is 0. Anything else hides the button and sets
                        // destroyMode, which lets the axe act.
                        FirePlace fire = objectHit.GetComponent<FirePlace>();
                        if(activeSlot.theirSlot.propID[0] == (Int32) ItemId.Wood && !fire.gotWood || (activeSlot.theirSlot.propID[0] == (Int32) ItemId.RawMeat || activeSlot.theirSlot.propID[0] == (Int32) ItemId.RawFish) && fire.foodType == 0)
                            BaseUIManager.Instance.buttonInteract.SetActive(true);
                        else
                        {
                            BaseUIManager.Instance.buttonInteract.SetActive(false);
                            destroyMode = true;
                        }


                        if (BaseUIManager.Instance.buttonInteract.activeSelf)
                        {
                            if (!MyUtils.IsClickUpUI() && InputManager.GetButtonUp("Action"))
                            {
                                // The click only starts the Place animation and hides the button.
                                // The item is handed over on a later frame, once
                                // ArmAnimator.canTake is true.
                                ArmAnimator.anim.SetBool("Place", true);
                                BaseUIManager.Instance.buttonInteract.SetActive(false);
                            }
                            if (ArmAnimator.canTake)
                            {
                                // Hands one unit to the fire and then clears canTake, so each
                                // animation moves one item. The furnace state is saved along with
                                // the slots.
                                fire.SetFood(activeSlot.theirSlot.propID[0]);
                                activeSlot.theirSlot.quantity[0]--;
                                if (activeSlot.theirSlot.quantity[0] == 0)
                                {
                                    activeSlot.theirSlot.propID[0] = 0;
                                    activeSlot.theirSlot.propCond[0] = 0;
                                    activeSlot.theirSlot.maxStack[0] = 0;
                                }
                                activeSlot.itemHolder.SetID_in_that_cell();
                                ArmAnimator.canTake = false;
                                SaveLoadManager.Instance.FurnacesUpdate();
                                SaveLoadManager.Instance.UpdateSlots();
                            }
                        }
                    }
                    else if(objectHit.name == "Furnace" && (objectHit.GetComponent<FirePlace>().foodType == (Int32) ItemId.CookedMeat || objectHit.GetComponent<FirePlace>().foodType == (Int32) ItemId.CookedFish))
                    {
                        // Collecting cooked food. It is allowed with an empty hand, with an empty
                        // cup (which takes fat as oil), or with a stack of the same cooked food
                        // that still has room.
                        FirePlace fire = objectHit.GetComponent<FirePlace>();
                        if(activeSlot.theirSlot.propID[0] == 0 || activeSlot.theirSlot.propID[0] == (Int32) ItemId.EmptyCup || (activeSlot.theirSlot.propID[0] == (Int32) ItemId.CookedMeat && fire.foodType == (Int32) ItemId.CookedMeat && activeSlot.theirSlot.quantity[0] < activeSlot.theirSlot.maxStack[0] || activeSlot.theirSlot.propID[0] == (Int32) ItemId.CookedFish && fire.foodType == (Int32) ItemId.CookedFish && activeSlot.theirSlot.quantity[0] < activeSlot.theirSlot.maxStack[0]))
                        {
                            // An empty cup gets the button only when the fire has fat. Any other
                            // allowed item always gets it.
                            if(activeSlot.theirSlot.propID[0] == (Int32) ItemId.EmptyCup)
                            {
                                if(fire.gotFat)
                                    BaseUIManager.Instance.buttonInteract.SetActive(true);
                                else
                                    BaseUIManager.Instance.buttonInteract.SetActive(false);
                            }
                            else
                                BaseUIManager.Instance.buttonInteract.SetActive(true);
                        }
                        else
                            BaseUIManager.Instance.buttonInteract.SetActive(false);

                        if(activeSlot.theirSlot.propID[0] == (Int32) ItemId.EmptyCup)
                        {
                            if(fire.gotFat)
                            {
                                BaseUIManager.Instance.buttonInteract.SetActive(true);
                                if (!MyUtils.IsClickUpUI() && InputManager.GetButtonUp("Action"))
                                {
                                    // Filling a cup with fat changes the cup into oil and keeps
                                    // the same slot condition. The fire's fat flag is cleared and
                                    // both the furnace and the slots are saved.
                                    activeSlot.theirSlot.propID[0] = (Int32) ItemId.Oil;
                                    fire.gotFat = false;
                                    BaseUIManager.Instance.buttonInteract.SetActive(false);
                                    activeSlot.itemHolder.SetID_in_that_cell();
                                    SaveLoadManager.Instance.FurnacesUpdate();
                                    SaveLoadManager.Instance.UpdateSlots();
                                }
                            }
                        }
                        else if (BaseUIManager.Instance.buttonInteract.activeSelf)
                        {
                            // Taking works like placing: the click starts the Take animation and
                            // the transfer happens once ArmAnimator.canTake is true.
                            if (!MyUtils.IsClickUpUI() && InputManager.GetButtonUp("Action"))
                                ArmAnimator.anim.SetBool("Take", true);
                            if(ArmAnimator.canTake)
                            {
                                // Adds one cooked item to the held slot and sets its stack limit:
                                // 5 for meat, 3 for fish. With an empty hand the slot goes from
                                // quantity 0 to 1 with the cooked id.
                                switch(fire.foodType)
                                {
                                    case (Int32) ItemId.CookedMeat:
                                        activeSlot.theirSlot.propID[0] = (Int32) ItemId.CookedMeat;
                                        activeSlot.theirSlot.propCond[0] = 0;
                                        activeSlot.theirSlot.quantity[0]++;
                                        activeSlot.theirSlot.maxStack[0] = 5;
                                        break;
                                    case (Int32) ItemId.CookedFish:
                                        activeSlot.theirSlot.propID[0] = (Int32) ItemId.CookedFish;
                                        activeSlot.theirSlot.propCond[0] = 0;
                                        activeSlot.theirSlot.quantity[0]++;
                                        activeSlot.theirSlot.maxStack[0] = 3;
                                        break;
                                }
                                // FoodTaken empties the fire, and destroyMode is set so the axe
                                // works again on later frames.
                                fire.FoodTaken();
                                activeSlot.itemHolder.SetID_in_that_cell();
                                destroyMode = true;
                                BaseUIManager.Instance.buttonInteract.SetActive(false);
                                SaveLoadManager.Instance.FurnacesUpdate();
                                SaveLoadManager.Instance.UpdateSlots();
                            }
                        }
                    }
                    else if(objectHit.name == "Furnace" && activeSlot.theirSlot.propID[0] == (Int32) ItemId.EmptyCup)
                    {
                        // Reached when the furnace holds no cooked food but the player holds an
                        // empty cup. It allows collecting fat as oil on its own.
                        FirePlace fire = objectHit.GetComponent<FirePlace>();
                        if(fire.gotFat)
                        {
                            BaseUIManager.Instance.buttonInteract.SetActive(true);
                            if (!MyUtils.IsClickUpUI() && InputManager.GetButtonUp("Action"))
                            {
                                activeSlot.theirSlot.propID[0] = (Int32) ItemId.Oil;
                                fire.gotFat = false;
                                BaseUIManager.Instance.buttonInteract.SetActive(false);
                                activeSlot.itemHolder.SetID_in_that_cell();
                                SaveLoadManager.Instance.FurnacesUpdate();
                                SaveLoadManager.Instance.UpdateSlots();
                            }
                        }
                    }
                    else if(objectHit.name == "Watermaker" && (activeSlot.theirSlot.propID[0] == (Int32) ItemId.FullBottleOfDirtyWater || activeSlot.theirSlot.propID[0] == (Int32) ItemId.EmptyCup || activeSlot.theirSlot.propID[0] == (Int32) ItemId.Wood || activeSlot.theirSlot.propID[0] == 0))
                    {
                        // The watermaker accepts, in this order of checks: wood as fuel, an empty
                        // cup to fill, a dirty water bottle to pour in, and, with an empty hand,
                        // the finished cup once ready is true.
                        WaterMaker watermaker = objectHit.GetComponent<WaterMaker>();
                        if(activeSlot.theirSlot.propID[0] == (Int32) ItemId.Wood && !watermaker.gotWood)
                        {
                            BaseUIManager.Instance.buttonInteract.SetActive(true);
                            if (!MyUtils.IsClickUpUI() && InputManager.GetButtonUp("Action"))
                            {
                                ArmAnimator.anim.SetBool("Place", true);
                                BaseUIManager.Instance.buttonInteract.SetActive(false);
                            }
                            // Wood and the cup are placed only after the Place animation sets
                            // canTake, the same way as at the furnace.
                            if(ArmAnimator.canTake)
                            {
                                watermaker.gotWood = true;
                                watermaker.SetStuff();
                                activeSlot.theirSlot.quantity[0]--;
                                if (activeSlot.theirSlot.quantity[0] == 0)
                                {
                                    activeSlot.theirSlot.propID[0] = 0;
                                    activeSlot.theirSlot.propCond[0] = 0;
                                    activeSlot.theirSlot.quantity[0] = 0;
                                    activeSlot.theirSlot.maxStack[0] = 0;
                                }
                                activeSlot.itemHolder.SetID_in_that_cell();
                                SaveLoadManager.Instance.UpdateSlots();
                            }
                        }
                        else if(activeSlot.theirSlot.propID[0] == (Int32) ItemId.EmptyCup && !watermaker.gotCup)
                        {
                            BaseUIManager.Instance.buttonInteract.SetActive(true);
                            if (!MyUtils.IsClickUpUI() && InputManager.GetButtonUp("Action"))
                            {
                                ArmAnimator.anim.SetBool("Place", true);
                                BaseUIManager.Instance.buttonInteract.SetActive(false);
                            }
                            if(ArmAnimator.canTake)
                            {
                                // The cup's condition is stored in the watermaker, and the slot is
                                // emptied completely.
                                watermaker.cupCond = activeSlot.theirSlot.propCond[0];
                                watermaker.gotCup = true;
                                watermaker.SetStuff();
                                activeSlot.theirSlot.propID[0] = 0;
                                activeSlot.theirSlot.propCond[0] = 0;
                                activeSlot.theirSlot.quantity[0] = 0;
                                activeSlot.theirSlot.maxStack[0] = 0;
                                activeSlot.itemHolder.SetID_in_that_cell();
                                SaveLoadManager.Instance.UpdateSlots();
                            }
                        }
                        else if(activeSlot.theirSlot.propID[0] == (Int32) ItemId.FullBottleOfDirtyWater && !watermaker.gotWater)
                        {
                            if (!BaseUIManager.Instance.buttonInteract.activeSelf)
                                BaseUIManager.Instance.buttonInteract.SetActive(true);

                            if (!MyUtils.IsClickUpUI() && InputManager.GetButtonUp("Action"))
                            {
                                // Pouring needs no animation and takes effect on the click itself.
                                // The bottle is then worn and either turned into an empty bottle
                                // or removed, by the same rule as when watering a palm box.
                                watermaker.gotWater = true;
                                watermaker.SetStuff();
                                if (BaseUIManager.Instance.buttonInteract.activeSelf)
                                    BaseUIManager.Instance.buttonInteract.SetActive(false);

                                if (!GameManager.Instance.IsCreativeMode)
                                    activeSlot.DamageItem();

                                if (activeSlot.theirSlot.propCond[0] >= 1)
                                {
                                    activeSlot.theirSlot.propID[0] = (Int32) ItemId.EmptyBottle;
                                    activeSlot.theirSlot.quantity[0] = 1;
                                    activeSlot.theirSlot.maxStack[0] = 1;
                                }
                                else
                                {
                                    activeSlot.theirSlot.propID[0] = 0;
                                    activeSlot.theirSlot.propCond[0] = 0;
                                    activeSlot.theirSlot.quantity[0] = 0;
                                    activeSlot.theirSlot.maxStack[0] = 0;
                                }
                                activeSlot.itemHolder.SetID_in_that_cell();
                                SaveLoadManager.Instance.UpdateSlots();
                            }
                        }
                        else if(activeSlot.theirSlot.propID[0] == 0 && watermaker.ready)
                        {
                            // The finished cup is taken after the Take animation. It returns as a
                            // cup of water carrying the condition stored with cupCond, so its wear
                            // carries through the watermaker. A cup placed at 87 comes back at 87.
                            BaseUIManager.Instance.buttonInteract.SetActive(true);
                            if (!MyUtils.IsClickUpUI() && InputManager.GetButtonUp("Action"))
                                ArmAnimator.anim.SetBool("Take", true);
                            if(ArmAnimator.canTake)
                            {
                                activeSlot.theirSlot.propID[0] = (Int32) ItemId.CupOfWater;
                                activeSlot.theirSlot.quantity[0] = 1;
                                activeSlot.theirSlot.propCond[0] = watermaker.cupCond;
                                activeSlot.theirSlot.maxStack[0] = 1;
                                watermaker.ready = false;
                                watermaker.SetStuff();
                                BaseUIManager.Instance.buttonInteract.SetActive(false);
                                activeSlot.itemHolder.SetID_in_that_cell();
                                SaveLoadManager.Instance.UpdateSlots();
                            }
                        }
                        else if(BaseUIManager.Instance.buttonInteract.activeSelf)
                            BaseUIManager.Instance.buttonInteract.SetActive(false);
                    }
                    else
                    {
                        // Any other Interactable object, or any untagged hit on the Interactions
                        // layer, hides all three buttons and allows chopping.
                        BaseUIManager.Instance.chopButton.SetActive(false);
                        BaseUIManager.Instance.buttonInteract.SetActive(false);
                        BaseUIManager.Instance.buttonSit.SetActive(false);
                        destroyMode = true;
                    }
                }
                else
                {
                    BaseUIManager.Instance.chopButton.SetActive(false);
                    BaseUIManager.Instance.buttonInteract.SetActive(false);
                    BaseUIManager.Instance.buttonSit.SetActive(false);
                    destroyMode = true;
                }
            }
            else if(Physics.Raycast(FpsCamera.transform.position, FpsCamera.transform.forward, out hit, DISTANCE_PICKUP_PROPS, ~GameManager.Instance.globalIgnoreLayerMask))
            {
                // Second ray: any layer outside the global ignore mask, 2 units. It handles props
                // tagged Pickable and the sea's WaterCollider.
                objectHit = hit.transform;

                if(objectHit.gameObject.CompareTag("Pickable"))
                {
                    BaseUIManager.Instance.buttonInteract.SetActive(true);

                    // Experience is offered again only when the aimed object differs from the one
                    // that last gave it.
                    addExp = objectHit.gameObject != lastPick;

                    Pickable pickableScript = objectHit.GetComponent<Pickable>();

                    // A hooked item already on the raft is taken while Action is held down, with
                    // no check for UI under the cursor. Any other pickable needs an Action release
                    // that is not over UI.
                    if (pickableScript.Hooked && pickableScript.onRaft)
                    {
                        if (InputManager.GetButton("Action"))
                        {
                            BaseUIManager.Instance.buttonInteract.SetActive(false);
                            if (pickableScript.Hooked)
                            {
                                // A hooked item is released from the hook and the hook returns to
                                // the hand before the contents are moved into the inventory.
                                pickableScript.UnhookedPickable();
                                Player.Instance.hook.ReturnToHand();
                            }

                            TakePickableProps(pickableScript);
                            SaveLoadManager.Instance.UpdateSlots();
                        }
                    }
                    else if (!MyUtils.IsClickUpUI() && InputManager.GetButtonUp("Action"))
                    {
                        BaseUIManager.Instance.buttonInteract.SetActive(false);
                        if (pickableScript.Hooked)
                        {
                            pickableScript.UnhookedPickable();
                            Player.Instance.hook.ReturnToHand();
                        }

                        TakePickableProps(pickableScript);
                        SaveLoadManager.Instance.UpdateSlots();
                    }
                }
                else if(objectHit.name == "WaterCollider" && activeSlot.theirSlot.propID[0] == (Int32) ItemId.EmptyBottle)
                {
                    // An empty bottle is filled with dirty sea water, and the result is always a
                    // single item in the slot.
                    BaseUIManager.Instance.buttonInteract.SetActive(true);
                    if (!MyUtils.IsClickUpUI() && InputManager.GetButtonUp("Action"))
                    {
                        activeSlot.theirSlot.propID[0] = (Int32) ItemId.FullBottleOfDirtyWater;
                        activeSlot.theirSlot.quantity[0] = 1;
                        activeSlot.theirSlot.maxStack[0] = 1;
                        activeSlot.itemHolder.SetID_in_that_cell();
                        SaveLoadManager.Instance.UpdateSlots();
                    }
                }
                else if(objectHit.name == "WaterCollider" && activeSlot.theirSlot.propID[0] == (Int32) ItemId.FullBottleOfDirtyWater)
                {
                    // Pouring a dirty bottle back into the sea uses the same wear rule: if
                    // condition remains after DamageItem, the slot becomes an empty bottle,
                    // otherwise it is cleared.
                    BaseUIManager.Instance.buttonInteract.SetActive(true);
                    if (!MyUtils.IsClickUpUI() && InputManager.GetButtonUp("Action"))
                    {
                        if (!GameManager.Instance.IsCreativeMode)
                            activeSlot.DamageItem();

                        if(activeSlot.theirSlot.propCond[0] >= 1)
                        {
                           activeSlot.theirSlot.propID[0] = (Int32) ItemId.EmptyBottle;
                           activeSlot.theirSlot.quantity[0] = 1;
                           activeSlot.theirSlot.maxStack[0] = 1;
                        }
                        else
                        {
                            activeSlot.theirSlot.propID[0] = 0;
                            activeSlot.theirSlot.propCond[0] = 0;
                            activeSlot.theirSlot.quantity[0] = 0;
                            activeSlot.theirSlot.maxStack[0] = 0;
                        }
                        activeSlot.itemHolder.SetID_in_that_cell();
                        SaveLoadManager.Instance.UpdateSlots();
                    }
                }
                else
                {
                    BaseUIManager.Instance.chopButton.SetActive(false);
                    BaseUIManager.Instance.buttonInteract.SetActive(false);
                    BaseUIManager.Instance.buttonSit.SetActive(false);
                    destroyMode = true;
                }
            }
            else if(Physics.Raycast(FpsCamera.transform.position, FpsCamera.transform.forward, out hit, INTERACTION_RAY_LENGTH, ~GameManager.Instance.globalIgnoreLayerMask))
            {
                // Third ray: the same layers out to 2.5 units. It handles only the WaterCollider,
                // with the same fill and empty rules as above, for water between 2 and 2.5 units
                // away.
                objectHit = hit.transform;
                if(objectHit.name == "WaterCollider")
                {
                    if (activeSlot.theirSlot.propID[0] == (Int32) ItemId.EmptyBottle)
                    {
                        BaseUIManager.Instance.buttonInteract.SetActive(true);
                        if (!MyUtils.IsClickUpUI() && InputManager.GetButtonUp("Action"))
                        {
                            activeSlot.theirSlot.propID[0] = (Int32) ItemId.FullBottleOfDirtyWater;
                            activeSlot.theirSlot.quantity[0] = 1;
                            activeSlot.theirSlot.maxStack[0] = 1;
                            activeSlot.itemHolder.SetID_in_that_cell();
                            SaveLoadManager.Instance.UpdateSlots();
                        }
                    }
                    else if(activeSlot.theirSlot.propID[0] == (Int32) ItemId.FullBottleOfDirtyWater)
                    {
                        BaseUIManager.Instance.buttonInteract.SetActive(true);
                        if (!MyUtils.IsClickUpUI() && InputManager.GetButtonUp("Action"))
                        {
                            if (!GameManager.Instance.IsCreativeMode)
                                activeSlot.DamageItem();

                            if(activeSlot.theirSlot.propCond[0] >= 1)
                            {
                                activeSlot.theirSlot.propID[0] = (Int32) ItemId.EmptyBottle;
                                activeSlot.theirSlot.quantity[0] = 1;
                                activeSlot.theirSlot.maxStack[0] = 1;
                            }
                            else
                            {
                                activeSlot.theirSlot.propID[0] = 0;
                                activeSlot.theirSlot.propCond[0] = 0;
                                activeSlot.theirSlot.quantity[0] = 0;
                                activeSlot.theirSlot.maxStack[0] = 0;
                            }
                            activeSlot.itemHolder.SetID_in_that_cell();
                            SaveLoadManager.Instance.UpdateSlots();
                        }
                    }
                    else
                    {
                        BaseUIManager.Instance.chopButton.SetActive(false);
                        BaseUIManager.Instance.buttonInteract.SetActive(false);
                        BaseUIManager.Instance.buttonSit.SetActive(false);
                        destroyMode = true;
                    }
                }
                else
                {
                    BaseUIManager.Instance.chopButton.SetActive(false);
                    BaseUIManager.Instance.buttonInteract.SetActive(false);
                    BaseUIManager.Instance.buttonSit.SetActive(false);
                    destroyMode = true;
                }
            }
            else
            {
                // Nothing was hit within reach: every button is hidden and chopping is allowed.
                BaseUIManager.Instance.chopButton.SetActive(false);
                BaseUIManager.Instance.buttonInteract.SetActive(false);
                BaseUIManager.Instance.buttonSit.SetActive(false);
                destroyMode = true;
            }

            // Building runs after the interaction rays on every frame and may overwrite objectHit.
            HandleBuilding();

            // Axe handling. The chop button shows on aim, and the action runs on the Action press
            // (GetButtonDown with IsClickDownUI), not on release as elsewhere in this file.
            if(destroyMode)
            {
                // Chopping starts with a ray against the Raft layer. The name or tag of the hit
                // picks which object is removed.
                if(Physics.Raycast(FpsCamera.transform.position, FpsCamera.transform.forward, out hit, INTERACTION_RAY_LENGTH, LayerMask.GetMask("Raft")))
                {
                    objectHit = hit.transform;
                    // A BuildBlocker belongs to a piece two levels up, so that grandparent is what
                    // RemoveBuildable gets.
                    if(activeSlot.theirSlot.propID[0] == (Int32) ItemId.Axe && objectHit.CompareTag("BuildBlocker"))
                    {
                        //unbuild
                        if (!BaseUIManager.Instance.chopButton.activeSelf && !isSitting)
                            BaseUIManager.Instance.chopButton.SetActive(true);

                        if (!MyUtils.IsClickDownUI() && InputManager.GetButtonDown("Action"))
                        {
                            FMODEventInstance_axe.start();

                            if (!GameManager.Instance.IsCreativeMode)
                                activeSlot.DamageItem();

                            // Each chop plays the axe sound, wears the axe unless in creative
                            // mode, and removes the target through SaveLoadManager, which handles
                            // removal for saving.
                            SaveLoadManager.Instance.RemoveBuildable(objectHit.parent.parent.gameObject);
                        }
                    }
                    else if(activeSlot.theirSlot.propID[0] == (Int32) ItemId.Axe && objectHit.name == "StairsModel")
                    {
                        //Unbuild
                        if (!BaseUIManager.Instance.chopButton.activeSelf && !isSitting)
                            BaseUIManager.Instance.chopButton.SetActive(true);

                        if (!MyUtils.IsClickDownUI() && InputManager.GetButtonDown("Action"))
                        {
                            FMODEventInstance_axe.start();

                            if (!GameManager.Instance.IsCreativeMode)
                                activeSlot.DamageItem();

                            // The stairs model sits one level below the registered stairs object.
                            SaveLoadManager.Instance.RemoveBuildable(objectHit.parent.gameObject);
                        }
                    }
                    else if(activeSlot.theirSlot.propID[0] == (Int32) ItemId.Axe && (objectHit.name == "wall_torch_right" || objectHit.name == "wall_torch_left"))
                    {
                        //Torch destroy
                        if (!BaseUIManager.Instance.chopButton.activeSelf && !isSitting)
                            BaseUIManager.Instance.chopButton.SetActive(true);

                        if (!MyUtils.IsClickDownUI() && InputManager.GetButtonDown("Action"))
                        {
                            // Wall torches are removed from their controller by side (1 right, 2
                            // left). This branch plays no sound and does not wear the axe.
                            WallTorchController torchController = objectHit.parent.GetComponent<WallTorchController>();
                            if (objectHit.name == "wall_torch_right")
                                torchController.RemoveTorch(1);

                            if (objectHit.name == "wall_torch_left")
                                torchController.RemoveTorch(2);
                        }
                    }
                    else if(activeSlot.theirSlot.propID[0] == (Int32) ItemId.Axe && (objectHit.name != "PalmBox(Clone)" || (objectHit.name == "PalmBox(Clone)" && !objectHit.GetComponentInChildren<PalmBox>().gotSeeds)))
                    {
                        // Any other raft object is chopped directly, as long as it is not a palm
                        // box with seeds planted.
                        if (!BaseUIManager.Instance.chopButton.activeSelf && !isSitting)
                            BaseUIManager.Instance.chopButton.SetActive(true);

                        if (!MyUtils.IsClickDownUI() && InputManager.GetButtonDown("Action"))
                        {
                            FMODEventInstance_axe.start();

                            if (!GameManager.Instance.IsCreativeMode)
                                activeSlot.DamageItem();
                            // The object that was hit is itself what RemoveBuildable gets.
                            SaveLoadManager.Instance.RemoveBuildable(objectHit.gameObject);
                        }
                    }
                    else if(activeSlot.theirSlot.propID[0] == (Int32) ItemId.Axe && objectHit.name == "PalmBox(Clone)" && objectHit.GetComponentInChildren<PalmBox>().gotSeeds)
                    {
                        if (!BaseUIManager.Instance.chopButton.activeSelf && !isSitting)
                            BaseUIManager.Instance.chopButton.SetActive(true);
                        if (!MyUtils.IsClickDownUI() && InputManager.GetButtonDown("Action"))
                        {
                            PalmBox palmBoxScript = objectHit.GetComponentInChildren<PalmBox>();
                            // A planted palm box whose growth value currAnimTime is at least 0.25
                            // is harvested for wood and stays in place. Below that, the box itself
                            // is removed.
                            if (palmBoxScript.currAnimTime >= 0.25f)
                            {
                                // The amount of wood is 10 times the growth value, truncated: 0.5
                                // gives 5 and 0.99 gives 9.
                                var woodQuantity = (Int32) (10 * palmBoxScript.currAnimTime);
                                var i = 1;
                                var noTakeFreeSlot = false;
                                // Each pass over the inventory places wood. An empty slot takes
                                // the whole amount as a stack with a limit of 20 when the amount
                                // is between 1 and 9. A slot already holding wood is filled up to
                                // its limit. Example: 5 wood with an empty first slot puts 5 there
                                // and ends the pass.
                                while (woodQuantity > 0 && !noTakeFreeSlot)
                                {
                                    foreach (var item in PlayerInventory.inventory)
                                    {
                                        if (item.propID[0] == 0 && woodQuantity > 0 && woodQuantity < 10)
                                        {
                                            item.propID[0] = (Int32) ItemId.Wood;
                                            item.quantity[0] = woodQuantity;
                                            item.maxStack[0] = 20;
                                            woodQuantity = 0;
                                            break;
                                        }
                                        if (item.propID[0] == (Int32) ItemId.Wood && item.quantity[0] < item.maxStack[0] && woodQuantity > 0)
                                        {
                                            if (woodQuantity > (item.maxStack[0] - item.quantity[0]))
                                            {
                                                woodQuantity -= (item.maxStack[0] - item.quantity[0]);
                                                item.quantity[0] = item.maxStack[0];
                                            }
                                            else
                                            {
                                                item.quantity[0] += woodQuantity;
                                                woodQuantity = 0;
                                                break;
                                            }
                                        }
                                        i++;
                                    }
                                    // The local i counts slots visited across passes, and once it
                                    // passes 17 the harvest stops with no further reset.
                                    if (i > 17)
                                    {
                                        noTakeFreeSlot = true;
                                        break;
                                    }
                                    // Each pass that reaches here clears the seeds, updates the
                                    // box, plays the axe sound and wears the axe, so one pass that
                                    // places all the wood causes one reset of the box.
                                    palmBoxScript.gotSeeds = false;
                                    palmBoxScript.Use();

                                    FMODEventInstance_axe.start();

                                    if (!GameManager.Instance.IsCreativeMode)
                                        activeSlot.DamageItem();
                                }
                            }
                            else
                            {
                                // A box that has not grown enough is chopped and removed outright.
                                SaveLoadManager.Instance.RemoveBuildable(objectHit.gameObject);

                                FMODEventInstance_axe.start();

                                if (!GameManager.Instance.IsCreativeMode)
                                    activeSlot.DamageItem();
                            }
                        }
                    }
                    else
                    {
                        if (BaseUIManager.Instance.chopButton.activeSelf)
                             BaseUIManager.Instance.chopButton.SetActive(false);
                    }
                }
                else if(Physics.Raycast(FpsCamera.transform.position, FpsCamera.transform.forward, out hit, INTERACTION_RAY_LENGTH, LayerMask.GetMask("Spikes")))
                {
                    // On the Spikes layer, with the axe held, an objectHit named web is removed
                    // through its parent.
                    if(activeSlot.theirSlot.propID[0] == (Int32) ItemId.Axe && objectHit.name == "web")
                    {
                        if (!BaseUIManager.Instance.chopButton.activeSelf && !isSitting)
                            BaseUIManager.Instance.chopButton.SetActive(true);
                        if (!MyUtils.IsClickDownUI() && InputManager.GetButtonDown("Action"))
                        {
                            FMODEventInstance_axe.start();

                            if (!GameManager.Instance.IsCreativeMode)
                                activeSlot.DamageItem();
                            SaveLoadManager.Instance.RemoveBuildable(objectHit.parent.gameObject);
                        }
                    }
                }
                else
                {
                    if (BaseUIManager.Instance.chopButton.activeSelf)
                        BaseUIManager.Instance.chopButton.SetActive(false);
                }
            }
            // Cleared at the end of each frame that gets past the early return.
            haveFreeSlot = false;
        }

        /// <summary>
        /// Moves each (propID, quantity) entry of a Pickable into the inventory. Before an entry is
        /// placed, it checks that some slot either holds the same id with room for the whole amount
        /// or is empty. If there is none and the amount is non-zero, it shows 'inventory full' and
        /// returns, and entries already placed stay placed.
        /// </summary>
        private void TakePickableProps(Pickable script)
        {
            var itemAdded = false;
            var i = 0;
            for (int z = 0; z < script.propID.Length; z++)
            {
                haveFreeSlot = false;
                //check if have space to take
                foreach (Pickable item in PlayerInventory.inventory)
                {
                    // A matching slot counts only if the whole entry fits, as in 3 on top of 18 of
                    // 20 failing. An empty slot counts regardless of amount.
                    if (item.propID[0] == script.propID[z] && (item.quantity[0] + script.quantity[z]) <= item.maxStack[0])
                    {
                        haveFreeSlot = true;
                        break;
                    }
                    if (item.propID[0] == 0)
                    {
                        haveFreeSlot = true;
                        break;
                    }
                }

                if (!haveFreeSlot && script.quantity[z] != 0)
                {
                    TopMessagingInfoController.Instance.ShowMessage(LanguageManager.Instance.GetTextValue("Messaging/InventoryFull"));
                    return;
                }

                // The object is untagged before anything is added, so the Pickable branch of
                // Update stops offering it on later frames.
                objectHit.tag = "Untagged";
                // Entries with zero quantity are skipped, and they do not block the pickup.
                if (script.quantity[z] != 0)
                {
                    itemAdded = true;
                    TopMessagingInfoController.Instance.ShowMessage_AddItem(script.propID[z], script.quantity[z]);
                    // Walks slots with the local i and places the entry in the first empty slot or
                    // the first slot of the same id with room. An overflow fills that slot and
                    // passes the rest to AddAfterFullStack.
                    foreach (var currItem in PlayerInventory.inventory)
                    {
                        if (i < PlayerInventory.inventory.Length)
                        {
                            if (PlayerInventory.inventory[i].propID[0] == 0)
                            {
                                AddItem(i, script.quantity[z], z);
                                if (Hook.parent == objectHit)
                                    Hook.parent = null;

                                ArmAnimator.anim.SetBool("Take", true);
                                script.taking = true;
                                i = 0;
                                break;
                            }
                            if (PlayerInventory.inventory[i].propID[0] == script.propID[z] && PlayerInventory.inventory[i].quantity[0] < PlayerInventory.inventory[i].maxStack[0])
                            {
                                // Example: 6 planks reach a slot with 16 of 20. 4 fit, the slot is
                                // set to 20, and 2 go to AddAfterFullStack, which needs objectHit
                                // to still point at this pickable.
                                if (script.quantity[z] > (PlayerInventory.inventory[i].maxStack[0] - PlayerInventory.inventory[i].quantity[0]))
                                {
                                    var extraQuantity = script.quantity[z] - (PlayerInventory.inventory[i].maxStack[0] - PlayerInventory.inventory[i].quantity[0]);
                                    PlayerInventory.inventory[i].quantity[0] = PlayerInventory.inventory[i].maxStack[0];
                                    AddAfterFullStack(extraQuantity, z);
                                    if (Hook.parent == objectHit)
                                        Hook.parent = null;

                                    ArmAnimator.anim.SetBool("Take", true);
                                    script.taking = true;
                                    i = 0;
                                    break;
                                }
                                AddItem(i, script.quantity[z], z);
                                if (Hook.parent == objectHit)
                                    Hook.parent = null;

                                ArmAnimator.anim.SetBool("Take", true);
                                script.taking = true;
                                i = 0;
                                break;
                            }
                        }
                        else if (i == PlayerInventory.inventory.Length)
                        {
                            i = 0;
                            break;
                        }
                        i++;
                    }
                }
            }

            // The pickup sound plays once per call, and only if at least one entry had a non-zero
            // quantity.
            if (itemAdded)
                AudioManager.Instance.PlaySound(AudioManager.Instance.takeItemClip);
        }
    }
}
