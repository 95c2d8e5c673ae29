/*
 * Keeps the whole save state in one SavingData object, writes it to a JSON file kept separately
 * for each game mode, and rebuilds the raft's placed pieces from it. On Awake it either loads the
 * file and pushes weather, inventory and player stats into their managers, or starts a fresh game
 * with one floor and a starter kit. Either way, LoadBuildings then instantiates a prefab for each
 * stored piece and parents it to the floor, ceiling or stair whose id matches the piece's pid.
 * During play, AddNewBuildable records each placed piece, RemoveBuildable drops records whose
 * scene object is gone, and Save or SaveAll copy live component state back into SavingData before
 * writing. Records reach their scene objects only through their Transform field, so each record
 * must stay paired with a live object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FMODUnity;
using CyneVik.Utils;
using Newtonsoft.Json;
using PROJECT.Scripts;
using Raft.Enums;
using Scripts.Items;
using Scripts.SaveLoad.Model;
using UnityEngine;

public class SaveLoadManager : SimpleSingleton<SaveLoadManager>
{
    /// <summary>
    /// SaveFileName joins this name with the game mode, so creative and survival games each keep
    /// their own file under the same name.
    /// </summary>
    private const string SAVE_FILE_NAME = "Saves41815162342.json";
    /// <summary>
    /// FMOD event path used to create FMODEventInstance_destroy in Awake. RemoveBuildable plays
    /// that instance at the removed object's position.
    /// </summary>
    [EventRef] public string FMODEvent_destroy;
    FMOD.Studio.EventInstance FMODEventInstance_destroy;

    /// <summary>
    /// GetPrefabObject reads this array through a fixed table that maps each ItemId to a slot, for
    /// example floor at 0, wall at 1 and stairs at 3. The inspector order must follow that table.
    /// </summary>
    public GameObject[] prefabs;
    /// <summary>
    /// Live inventory slots. Only element 0 of each slot's arrays is saved. Slot i pairs with
    /// SavingData.savingPlayerSlots[i], and ResetSave sizes that list from this list's Count.
    /// </summary>
    [Space] public List<Pickable> playerSlots;

    /// <summary>
    /// The single in-memory save. Every stat and piece list is read and written through it, and
    /// SaveToFile serializes it whole.
    /// </summary>
    public SavingData SavingData;

    /// <summary>
    /// DeleteEmptyLinks sets this whenever it drops a record. CheckSupports runs its pass only
    /// while it is true and clears it at the end of that pass.
    /// </summary>
    bool checkSupports;

    /// <summary>
    /// The path depends on IsCreativeMode, so the answer can change when the mode changes.
    /// </summary>
    public bool HasSaves => ES2.Exists(SaveFileName);

    public string SaveFileName
    {
        get
        {
            // Example: in creative mode the key becomes "Saves/Creative/" followed by
            // SAVE_FILE_NAME.
            var typeGame = GameManager.Instance.IsCreativeMode ? "Creative" : "Survival";
            return $"Saves/{typeGame}/{SAVE_FILE_NAME}";
        }
    }

    /// <summary>
    /// Reads GameManager, Player, WeatherManager and TutorialManager instances, so those must
    /// already be usable when this component wakes. The order is: create the sound instance, load
    /// or start fresh, then rebuild the pieces.
    /// </summary>
    protected void Awake()
    {
        if (GameManager.Instance.IsCreativeMode)
            Player.Instance.Stats.TextsDisabler();

        FMODEventInstance_destroy = RuntimeManager.CreateInstance(FMODEvent_destroy);

        if (HasSaves)
        {
            // Fills SavingData from the file. If the stored string is empty, it resets the
            // existing data instead.
            LoadFromFile();

            WeatherManager.Instance.cycle = SavingData.weatherStats.cycle;
            WeatherManager.Instance.days = SavingData.weatherStats.days;
            WeatherManager.Instance.rain = SavingData.weatherStats.rain;
            WeatherManager.Instance.rainStart = SavingData.weatherStats.rainStart;
            WeatherManager.Instance.rainEnd = SavingData.weatherStats.raindEnd;
            // Restored cloudiness is capped just under 0.7. A saved 0.9 comes back as 0.69, while
            // 0.5 stays 0.5.
            WeatherManager.Instance.cloudiness = SavingData.weatherStats.cloudiness > 0.7f
                ? 0.69f
                : SavingData.weatherStats.cloudiness;

            // Runs over the scene's slot count and indexes the saved list with the same i, so the
            // saved list needs at least as many entries as playerSlots.
            for (var i = 0; i < playerSlots.Count; i++)
            {
                playerSlots[i].propID[0] = SavingData.savingPlayerSlots[i].propId;
                playerSlots[i].propCond[0] = SavingData.savingPlayerSlots[i].propCond;
                playerSlots[i].quantity[0] = SavingData.savingPlayerSlots[i].propQuant;
                playerSlots[i].maxStack[0] = SavingData.savingPlayerSlots[i].propStack;
            }

            // UpdateCharStats stores the controller's position as the spawn point at save time, so
            // the player resumes where the last save was taken.
            Player.Instance.fpsController.transform.position = SavingData.playerStats.playerSpawnPoint;

            Player.Instance.Stats.currentHealth = SavingData.playerStats.currentHealth;
            Player.Instance.Stats.currentFood = SavingData.playerStats.currentFood;
            Player.Instance.Stats.currentWater = SavingData.playerStats.currentWater;
            Player.Instance.Stats.lvl = SavingData.playerStats.lvl;
            Player.Instance.Stats.currentExp = SavingData.playerStats.currentExp;
            Player.Instance.Stats.expToLvl = SavingData.playerStats.expToLvl;

            // Runs after every stat is assigned, so the UI shows the loaded values.
            Player.Instance.Stats.UpdateUi();
        }
        else
        {
            // ResetSave gives the new object empty lists and default stats. CreateNewFloor needs
            // these, because it appends to floors.
            SavingData = new SavingData();
            SavingData.ResetSave();

            // Only adds the floor to SavingData and the scene, and does not write to disk.
            // LoadBuildings below keeps that floor object rather than building another.
            CreateNewFloor();

            // Starter kit: item 11 at condition 100 in slot 15, five cooked fish in slot 18 and
            // five full water bottles in slot 19. NewGame's survival branch sets the same kit.
            playerSlots[15].propID[0] = 11;
            playerSlots[15].propCond[0] = 100;
            playerSlots[15].quantity[0] = 1;
            playerSlots[15].maxStack[0] = 1;

            playerSlots[18].propID[0] = (int)ItemId.CookedFish;
            playerSlots[18].propCond[0] = 0;
            playerSlots[18].quantity[0] = 5;
            playerSlots[18].maxStack[0] = 5;

            playerSlots[19].propID[0] = (int)ItemId.FullBottleOfWater;
            playerSlots[19].propCond[0] = 0;
            playerSlots[19].quantity[0] = 5;
            playerSlots[19].maxStack[0] = 5;

            // Copies the starter kit into SavingData so that the next save keeps it.
            UpdateSlots();

            // UpdateCharStats then replaces the ResetSave defaults with the live weather and
            // player values. The spawn point becomes the controller's current position.
            Player.Instance.ResetPlayerStats();
            UpdateCharStats();

            Player.Instance.fpsController.transform.position = SavingData.playerStats.playerSpawnPoint;
        }

        // Applies on both the loaded and the fresh path whenever the tutorial is active.
        if (TutorialManager.Instance.isTutor)
            Player.Instance.Stats.TextsDisabler();


        // Runs on both paths. On the fresh path, the only record is the floor created above, and
        // that floor is skipped because its Transform is already set.
        LoadBuildings();
    }

    /// <summary>
    /// Newtonsoft sets only the fields present in the JSON, so a list missing from the file stays
    /// at its null initializer. Type names are not read, so the file carries plain field data only.
    /// </summary>
    void LoadFromFile()
    {
        var json = ES2.Load<string>(SaveFileName);
        if (!string.IsNullOrEmpty(json))
            SavingData = JsonConvert.DeserializeObject<SavingData>(json,
                new JsonSerializerSettings {TypeNameHandling = TypeNameHandling.None});
        else
        {
            Debug.Log("<color=red>Loading. Reset saves!!!</color>");
            SavingData.ResetSave();
        }
    }

    void SaveToFile()
    {
        // Transform fields are marked JsonIgnore, so only ids, positions, rotations and component
        // state reach the file. Callers refresh SavingData first, as Save and SaveAll do.
        ES2.Save(JsonConvert.SerializeObject(SavingData, Formatting.Indented), SaveFileName);
    }

    /// <summary>
    /// Order matters here. It resets the data and deletes the file, sets weather and tutorial state
    /// for the mode, destroys the old raft, creates the first floor, then rebuilds the inventory
    /// and stats and saves them.
    /// </summary>
    public void NewGame()
    {
        // Empties every piece list, so CreateFloorIfNeed below always finds no floors and creates
        // one.
        SavingData.ResetSave();
        // Besides deleting the current mode's file, this also sets TutorialStage to -1.
        DeleteSaves();

        if (!GameManager.Instance.IsCreativeMode)
        {
            TutorialManager.Instance.StopCoroutines();
            // The tutorial branch keeps cycle at 7, and the non-tutorial branch raises it to 8.
            WeatherManager.Instance.cycle = 7;

            if (TutorialManager.Instance.isTutor)
            {
                // The shark is parked at a fixed point and disabled for the tutorial. The
                // non-tutorial branch enables it again.
                GameManager.Instance.shark.transform.position = new Vector3(-30f, 0.2f, -45f);
                GameManager.Instance.shark.gameObject.SetActive(false);

                TutorialManager.Instance.ToggleTutorialLimitFloor(true);

                Player.Instance.Stats.TextsDisabler();

                TutorialManager.Instance.NewGame();
            }
            else
            {
                TutorialManager.Instance.ToggleTutorialLimitFloor(false);
                GameManager.Instance.shark.gameObject.SetActive(true);
                WeatherManager.Instance.cycle = 8;
            }
        }
        else
        {
            // In creative mode, only hourInSeconds is reset, and cycle keeps its current value.
            WeatherManager.Instance.hourInSeconds = 0;
        }

        // Both modes start on day 0 with rain on, from 19 to 23.
        WeatherManager.Instance.days = 0;
        WeatherManager.Instance.rain = true;
        WeatherManager.Instance.rainStart = 19;
        WeatherManager.Instance.rainEnd = 23;


        // DestroyImmediate removes the tagged objects right away rather than at the end of the
        // frame, so the floor created next is the only raft piece in the scene.
        var objs = GameObject.FindGameObjectsWithTag("Raft");

        foreach (var obj in objs)
            DestroyImmediate(obj);

        // Saves to disk immediately with id 0. At this point the slots still hold the old
        // inventory, so that inventory is written once and then overwritten by the final
        // save below.
        CreateFloorIfNeed();

        // Every slot is emptied before the mode's kit is applied.
        foreach (var pickable in playerSlots)
        {
            pickable.propID[0] = 0;
            pickable.propCond[0] = 0;
            pickable.quantity[0] = 0;
            pickable.maxStack[0] = 0;
        }


        // The survival kit matches the one Awake gives a fresh game. Creative mode instead gets
        // item 12 in slot 15 and an axe in slot 16.
        if (!GameManager.Instance.IsCreativeMode)
        {
            playerSlots[15].propID[0] = 11;
            playerSlots[15].propCond[0] = 100;
            playerSlots[15].quantity[0] = 1;
            playerSlots[15].maxStack[0] = 1;

            playerSlots[18].propID[0] = (int)ItemId.CookedFish;
            playerSlots[18].propCond[0] = 0;
            playerSlots[18].quantity[0] = 5;
            playerSlots[18].maxStack[0] = 5;

            playerSlots[19].propID[0] = (int)ItemId.FullBottleOfWater;
            playerSlots[19].propCond[0] = 0;
            playerSlots[19].quantity[0] = 5;
            playerSlots[19].maxStack[0] = 5;
        }
        else
        {
            playerSlots[15].propID[0] = 12;
            playerSlots[15].propCond[0] = 100;
            playerSlots[15].quantity[0] = 1;
            playerSlots[15].maxStack[0] = 1;

            playerSlots[16].propID[0] = (int)ItemId.Axe;
            playerSlots[16].propCond[0] = 100;
            playerSlots[16].quantity[0] = 1;
            playerSlots[16].maxStack[0] = 1;
        }

        // This matches the spawn point ResetSave stores, (0, 2, 0).
        Player.Instance.fpsController.transform.position = new Vector3(0, 2, 0);

        // Stats are reset before UpdateCharStats, so the reset values are the ones written to
        // disk.
        Player.Instance.Stats.ResetStats();

        // Pushes the new inventory and stats into SavingData and writes them over what
        // CreateFloorIfNeed saved.
        UpdateSlots();
        UpdateCharStats();
        SaveToFile();
    }

    public void DeleteSaves()
    {
        // Removes only the current mode's file.
        ES2.Delete(SaveFileName);

        TutorialManager.Instance.TutorialStage = -1;
    }

    /// <summary>
    /// Acts only when no floor is recorded. It restarts the id counter so the new floor gets id 0,
    /// then Save(0, true) refreshes stats, slots and floor health and writes the file.
    /// </summary>
    public void CreateFloorIfNeed()
    {
        if (SavingData.floors.Count == 0)
        {
            SavingData.floorLastId = 0;
            CreateNewFloor();

            Save(0, true);
        }
    }

    /// <summary>
    /// Places a floor at world position (0, 1, 0) with yaw 25 and health 100. It records the floor
    /// with its Transform so LoadBuildings will not build a second one. Example: with floorLastId
    /// 0, the floor gets id 0 and the counter becomes 1.
    /// </summary>
    void CreateNewFloor()
    {
        var go = Instantiate(GetPrefabObject(ItemId.Floor));
        var newFloor = new SBIFloor
        {
            position = new Vector3(0, 1, 0),
            rotation = new Vector3(0, 25, 0),
            health = 100,
            id = SavingData.floorLastId,
            Transform = go.transform
        };
        go.transform.position = newFloor.position;
        go.transform.eulerAngles = newFloor.rotation;
        // The Floor component carries the same id as the record, so FindParent lookups and later
        // pid values agree.
        go.GetComponent<Floor>().id = newFloor.id;
        go.GetComponent<Floor>().health = newFloor.health;

        SavingData.floors.Add(newFloor);
        SavingData.floorLastId++;
    }

    /// <summary>
    /// Rebuilds scene objects from SavingData. Floors come first, then ceilings and stairs, so the
    /// later kinds find the floor, ceiling or stair they are parented to.
    /// </summary>
    void LoadBuildings()
    {
        // Only records with no live object are built. Records read from JSON always qualify, since
        // Transform is not serialized. Floors get the stored position and the fixed yaw 25; their
        // stored rotation is not applied.
        if (SavingData.floors.Count > 0)
            foreach (var floor in SavingData.floors)
            {
                if (floor.Transform != null)
                    continue;

                var go = Instantiate(GetPrefabObject(ItemId.Floor));
                go.transform.position = floor.position;
                go.transform.eulerAngles = new Vector3(0, 25, 0);
                go.GetComponent<Floor>().id = floor.id;
                go.GetComponent<Floor>().health = floor.health;

                floor.Transform = go.transform;
                floor.id = go.GetComponent<Floor>().id;
            }

        // A ceiling's parent is looked up among floors, ceilings and stairs. A parent that has no
        // Transform yet at this point, such as any stair or a ceiling listed later, is not found,
        // and the ceiling stays unparented.
        if (SavingData.ceils.Count > 0)
            foreach (var ceil in SavingData.ceils)
            {
                var go = Instantiate(GetPrefabObject(ItemId.Ceil));

                // The parent is set before the local position and rotation, so the stored values
                // are read relative to that parent. Without a parent, they act as world values.
                FindAndSetParent_FloorCeilStair(ceil.pid, go);

                ceil.Transform = go.transform;
                go.transform.localPosition = ceil.position;
                go.transform.localRotation = Quaternion.Euler(ceil.rotation);


                // Ceilings and stairs carry a Floor component. Its id is what later pieces match
                // against their pid.
                var floor = go.GetComponent<Floor>();
                floor.id = ceil.id;
                floor.health = ceil.health;
            }

        if (SavingData.stairs.Count > 0)
            foreach (var stair in SavingData.stairs)
            {
                // Stairs are built after floors and ceilings, so they can attach to either of
                // those but not to another stair.
                var go = Instantiate(GetPrefabObject(ItemId.Stairs));

                FindAndSetParent_FloorCeilStair(stair.pid, go);

                stair.Transform = go.transform;
                go.transform.localPosition = stair.position;
                go.transform.localRotation = Quaternion.Euler(stair.rotation);


                var floor = go.GetComponent<Floor>();
                floor.id = stair.id;
                floor.health = stair.health;
            }

        // The walls loop comes after floors, ceilings and stairs are built, so any of the three
        // can serve as a wall's parent.
        if (SavingData.walls.Count > 0)
            foreach (var wall in SavingData.walls)
            {
                var go = Instantiate(GetPrefabObject(ItemId.Wall));
                wall.Transform = go.transform;

                FindAndSetParent_FloorCeilStair(wall.pid, go);

                go.transform.localPosition = wall.position;
                go.transform.localRotation = Quaternion.Euler(wall.rotation);

                // The saved torch state is copied into the wall's controller, and Init then
                // applies it.
                var torch = go.GetComponent<WallTorchController>();
                torch.hasTorches = wall.hasTourchse;
                torch.activeTorch = wall.tourchActive;
                torch.timerR = wall.torchRTimer;
                torch.timerL = wall.torchLTimer;
                torch.Init();
            }

        if (SavingData.columns.Count > 0)
            foreach (var column in SavingData.columns)
            {
                var go = Instantiate(GetPrefabObject(ItemId.Column));

                // Columns, beds and tables search only floors and ceilings for their parent.
                // Spikes and nets search only floors.
                FindAndSetParent_FloorCeil(column.pid, go);

                column.Transform = go.transform;
                go.transform.localPosition = column.position;
                go.transform.localRotation = Quaternion.Euler(column.rotation);
            }

        if (SavingData.spikes.Count > 0)
            foreach (var spike in SavingData.spikes)
            {
                var go = Instantiate(GetPrefabObject(ItemId.Spikes));

                FindAndSetParent_Floor(spike.pid, go);

                spike.Transform = go.transform;
                go.transform.localPosition = spike.position;
                go.transform.localRotation = Quaternion.Euler(spike.rotation);
            }

        if (SavingData.nets.Count > 0)
            foreach (var net in SavingData.nets)
            {
                var go = Instantiate(GetPrefabObject(ItemId.ResourceNet));
                net.Transform = go.transform;

                FindAndSetParent_Floor(net.pid, go);

                go.transform.localPosition = net.position;
                go.transform.localRotation = Quaternion.Euler(net.rotation);
            }

        if (SavingData.beds.Count > 0)
            foreach (var bed in SavingData.beds)
            {
                var go = Instantiate(GetPrefabObject(ItemId.Bed));
                bed.Transform = go.transform;

                FindAndSetParent_FloorCeil(bed.pid, go);

                go.transform.localPosition = bed.position;
                go.transform.localRotation = Quaternion.Euler(bed.rotation);
            }

        if (SavingData.tables.Count > 0)
            foreach (var table in SavingData.tables)
            {
                var go = Instantiate(GetPrefabObject(ItemId.Table));
                table.Transform = go.transform;

                FindAndSetParent_FloorCeil(table.pid, go);

                go.transform.localPosition = table.position;
                go.transform.localRotation = Quaternion.Euler(table.rotation);
            }

        if (SavingData.doors.Count > 0)
            foreach (var door in SavingData.doors)
            {
                var go = Instantiate(GetPrefabObject(ItemId.Door));
                door.Transform = go.transform;

                FindAndSetParent_FloorCeilStair(door.pid, go);

                go.transform.localPosition = door.position;
                go.transform.localRotation = Quaternion.Euler(door.rotation);
            }

        if (SavingData.windows.Count > 0)
            foreach (var window in SavingData.windows)
            {
                var go = Instantiate(GetPrefabObject(ItemId.Window));

                FindAndSetParent_FloorCeilStair(window.pid, go);

                window.Transform = go.transform;
                go.transform.localPosition = window.position;
                go.transform.localRotation = Quaternion.Euler(window.rotation);
            }

        if (SavingData.waterMakers.Count > 0)
            foreach (var wm in SavingData.waterMakers)
            {
                var go = Instantiate(GetPrefabObject(ItemId.Watermaker));

                FindAndSetParent_FloorCeilStair(wm.pid, go);

                wm.Transform = go.transform;
                go.transform.localPosition = wm.position;
                go.transform.localRotation = Quaternion.Euler(wm.rotation);

                // The Trigger child's yaw is set to the piece's local yaw, and its x and z are
                // kept. Example: a piece at yaw 90 with a trigger at (10, 0, 0) ends with the
                // trigger at (10, 90, 0). AddNewBuildable does the same for newly placed pieces.
                var trigger = go.transform.Find("Trigger");
                trigger.localEulerAngles = new Vector3(trigger.localEulerAngles.x, go.transform.localEulerAngles.y,
                    trigger.localEulerAngles.z);


                // Component fields are set first, and then SetStuff runs so it works from the
                // restored values.
                var waterMaker = go.GetComponentInChildren<WaterMaker>();
                waterMaker.timer = wm.timer;
                waterMaker.gotWood = wm.gotWood;
                waterMaker.gotWater = wm.gotWater;
                waterMaker.gotCup = wm.gotCup;
                waterMaker.cupCond = wm.cupCond;
                waterMaker.ready = wm.ready;
                waterMaker.SetStuff();
            }

        if (SavingData.furnaces.Count > 0)
            foreach (var furn in SavingData.furnaces)
            {
                var go = Instantiate(GetPrefabObject(ItemId.Fireplace));

                FindAndSetParent_FloorCeilStair(furn.pid, go);

                furn.Transform = go.transform;
                go.transform.localPosition = furn.position;
                go.transform.localRotation = Quaternion.Euler(furn.rotation);

                var trigger = go.transform.Find("Trigger");
                trigger.localEulerAngles = new Vector3(trigger.localEulerAngles.x, go.transform.localEulerAngles.y,
                    trigger.localEulerAngles.z);


                var firePlace = go.GetComponentInChildren<FirePlace>();
                firePlace.timer = furn.timer;
                firePlace.gotWood = furn.wood;
                firePlace.gotFood = furn.food;
                firePlace.gotFat = furn.fat;
                // The fire place's food is restored from the stored type value by calling SetFood.
                firePlace.SetFood(furn.type);
            }

        if (SavingData.palmBoxs.Count > 0)
            foreach (var pb in SavingData.palmBoxs)
            {
                var go = Instantiate(GetPrefabObject(ItemId.PalmBox));

                FindAndSetParent_FloorCeilStair(pb.pid, go);

                pb.Transform = go.transform;
                go.transform.localPosition = pb.position;
                go.transform.localRotation = Quaternion.Euler(pb.rotation);

                // The PalmBox component sits on the child named "Box". Load runs after all saved
                // fields are copied in.
                var palmBox = go.transform.Find("Box").GetComponent<PalmBox>();
                palmBox.gotDirt = pb.dirt;
                palmBox.gotSeeds = pb.seed;
                palmBox.wet = pb.wet;
                palmBox.currAnimTime = pb.animTime;
                palmBox.parentId = pb.pid;
                palmBox.savingNut1Size = pb.savingNut1Size;
                palmBox.savingNut2Size = pb.savingNut2Size;
                palmBox.savingNut3Size = pb.savingNut3Size;
                palmBox.savingWetTimer = pb.savingWetTimer;
                palmBox.Load();
            }

        if (SavingData.floorTorches.Count > 0)
            foreach (var torch in SavingData.floorTorches)
            {
                var go = Instantiate(GetPrefabObject(ItemId.TorchFloor));

                FindAndSetParent_FloorCeilStair(torch.pid, go);

                torch.Transform = go.transform;
                go.transform.localPosition = torch.position;
                go.transform.localRotation = Quaternion.Euler(torch.rotation);

                var floorTorch = go.GetComponent<FloorTorch>();
                floorTorch.gotFat = torch.fat;
                floorTorch.isActive = torch.active;
                floorTorch.timer = torch.timer;
                // Init runs after the fat, active and timer values are restored.
                floorTorch.Init();
            }

        if (SavingData.chests.Count > 0)
            foreach (var chest in SavingData.chests)
            {
                var go = Instantiate(GetPrefabObject(ItemId.Chest));

                FindAndSetParent_FloorCeilStair(chest.pid, go);

                chest.Transform = go.transform;
                go.transform.localPosition = chest.position;
                go.transform.localRotation = Quaternion.Euler(chest.rotation);

                var trigger = go.transform.Find("Trigger");
                trigger.localEulerAngles = new Vector3(trigger.localEulerAngles.x, go.transform.localEulerAngles.y,
                    trigger.localEulerAngles.z);
                
                var setChest = go.GetComponentInChildren<Chest>();
                // chestId receives the parent's id, the same value AddNewBuildable assigns.
                setChest.chestId = chest.pid;
                // Runs over the prefab's slot count and indexes the stored lists with the same i,
                // so each stored list needs at least that many entries.
                for (int i = 0; i < setChest.slots.Count; i++)
                {
                    setChest.slots[i].propID[0] = chest.IDs[i];
                    setChest.slots[i].propCond[0] = chest.conds[i];
                    setChest.slots[i].quantity[0] = chest.quants[i];
                    setChest.slots[i].maxStack[0] = chest.stacks[i];
                }
            }

        if (SavingData.ragSmalls.Count > 0)
            foreach (var rag in SavingData.ragSmalls)
            {
                var go = Instantiate(GetPrefabObject(ItemId.RagSmall));

                FindAndSetParent_FloorCeilStair(rag.pid, go);

                rag.Transform = go.transform;
                go.transform.localPosition = rag.position;
                go.transform.localRotation = Quaternion.Euler(rag.rotation);


                var buildItem = go.GetComponent<BuildItem>();
                // The item id is set on the BuildItem component after instantiating.
                buildItem.itemId = ItemId.RagSmall;
            }
    }

    /// <summary>
    /// Called for a newly placed piece. It grants 4 exp and appends a record holding the parent's
    /// Floor id as pid, along with the local position and Euler rotation. Floors, stairs and
    /// ceilings each take a fresh id from floorLastId, so ids are unique across those three lists.
    /// Every kind except floors reads trans.parent's Floor component. Nothing is written to disk
    /// here.
    /// </summary>
    public void AddNewBuildable(ItemId id, Transform trans)
    {
        Player.Instance.Stats.AddExp(4);

        switch (id)
        {
            case ItemId.Floor:
                var floor = trans.GetComponent<Floor>();
                // Example: with floorLastId 3, the floor gets id 3 and the counter moves to 4.
                floor.id = SavingData.floorLastId;
                SavingData.floors.Add(new SBIFloor
                {
                    health = floor.health,
                    id = floor.id,
                    position = trans.localPosition,
                    rotation = trans.localRotation.eulerAngles,
                    Transform = trans
                });
                SavingData.floorLastId++;

                // Clears TutorialManager's floor flag once a floor is placed.
                if (TutorialManager.Instance.floor)
                    TutorialManager.Instance.floor = false;

                if (TutorialManager.Instance.isTutor)
                {
                    // While the tutorial runs and the shark is inactive, every entry in the new
                    // floor's tutorialLimites is enabled before the limiters are updated.
                    if (!GameManager.Instance.shark.gameObject.activeSelf)
                    {
                        foreach (var bc in floor.tutorialLimites)
                            bc.enabled = true;
                    }

                    TutorialManager.Instance.UpdateTutorialLimiters();
                }

                break;
            case ItemId.Wall:
                // The wall's current torch state is saved right away. UpdateWallTorch refreshes it
                // on later saves.
                var wallTorchScript = trans.GetComponent<WallTorchController>();
                SavingData.walls.Add(new SBIWall
                {
                    pid = trans.parent.GetComponent<Floor>().id,
                    Transform = trans,
                    position = trans.localPosition,
                    rotation = trans.localRotation.eulerAngles,
                    hasTourchse = wallTorchScript.hasTorches,
                    tourchActive = wallTorchScript.activeTorch,
                    torchLTimer = wallTorchScript.timerL,
                    torchRTimer = wallTorchScript.timerR
                });
                break;
            case ItemId.Door:
                SavingData.doors.Add(new SBIDoor
                {
                    pid = trans.parent.GetComponent<Floor>().id,
                    Transform = trans,
                    position = trans.localPosition,
                    rotation = trans.localRotation.eulerAngles
                });
                break;
            case ItemId.Stairs:
                // Stairs take their id from the same counter as floors, so other pieces can later
                // name a stair as their pid.
                trans.GetComponent<Floor>().id = SavingData.floorLastId;
                SavingData.stairs.Add(new SBIStair
                {
                    health = trans.GetComponent<Floor>().health,
                    id = SavingData.floorLastId,
                    pid = trans.parent.GetComponent<Floor>().id,
                    position = trans.localPosition,
                    rotation = trans.localRotation.eulerAngles,
                    Transform = trans
                });
                SavingData.floorLastId++;
                break;
            case ItemId.Ceil:
                var ceil = trans.GetComponent<Floor>();
                // The component and the record receive the same counter value before it is
                // incremented.
                ceil.id = SavingData.floorLastId;
                SavingData.ceils.Add(new SBICeil
                {
                    health = ceil.health,
                    id = SavingData.floorLastId,
                    pid = trans.parent.GetComponent<Floor>().id,
                    position = trans.localPosition,
                    rotation = trans.localRotation.eulerAngles,
                    Transform = trans
                });
                SavingData.floorLastId++;
                break;
            case ItemId.Watermaker:
                var wm = trans.GetComponentInChildren<WaterMaker>();
                SavingData.waterMakers.Add(new SBIWatermaker
                {
                    pid = trans.parent.GetComponent<Floor>().id,
                    Transform = trans,
                    position = trans.localPosition,
                    rotation = trans.localRotation.eulerAngles,
                    ready = wm.ready,
                    timer = wm.timer,
                    cupCond = wm.cupCond,
                    gotCup = wm.gotCup,
                    gotWater = wm.gotWater,
                    gotWood = wm.gotWood
                });

                // Sets the trigger yaw as LoadBuildings does, so a new watermaker and a reloaded
                // one end up with the same orientation.
                var watermakerTrigger = trans.Find("Trigger");
                watermakerTrigger.localEulerAngles = new Vector3(watermakerTrigger.localEulerAngles.x,
                    trans.localEulerAngles.y, watermakerTrigger.localEulerAngles.z);

                // Clears TutorialManager's watermakerWaitBuilding flag.
                if (TutorialManager.Instance.watermakerWaitBuilding)
                    TutorialManager.Instance.watermakerWaitBuilding = false;
                break;
            case ItemId.Fireplace:
                var firePlace = trans.GetComponentInChildren<FirePlace>();
                SavingData.furnaces.Add(new SBIFurnace
                {
                    pid = trans.parent.GetComponent<Floor>().id,
                    Transform = trans,
                    position = trans.localPosition,
                    rotation = trans.localRotation.eulerAngles,
                    timer = firePlace.timer,
                    type = firePlace.foodType,
                    wood = firePlace.gotWood,
                    food = firePlace.gotFood,
                    fat = firePlace.gotFat
                });

                var fireplaceTrigger = trans.Find("Trigger");
                fireplaceTrigger.localEulerAngles = new Vector3(fireplaceTrigger.localEulerAngles.x,
                    trans.localEulerAngles.y, fireplaceTrigger.localEulerAngles.z);

                // Clears TutorialManager's waitFirePlaceBuild flag.
                if (TutorialManager.Instance.waitFirePlaceBuild)
                    TutorialManager.Instance.waitFirePlaceBuild = false;
                break;
            case ItemId.Chest:
                var chestToSave = trans.GetComponentInChildren<Chest>();
                // The chest stores its parent's id, and that id is also its pid.
                chestToSave.chestId = trans.parent.GetComponent<Floor>().id;
                    
                SavingData.chests.Add(new SBIChest
                {
                    pid = trans.parent.GetComponent<Floor>().id,
                    position = trans.localPosition,
                    rotation = trans.localRotation.eulerAngles,
                    Transform = trans,
                    conds = chestToSave.conds,
                    quants = chestToSave.quants,
                    stacks = chestToSave.stacks,
                    IDs = chestToSave.IDs
                });

                var chestTrigger = trans.Find("Trigger");
                chestTrigger.localEulerAngles = new Vector3(chestTrigger.localEulerAngles.x,
                    trans.localEulerAngles.y, chestTrigger.localEulerAngles.z);
                break;
            case ItemId.Window:
                SavingData.windows.Add(new SBIWindow
                {
                    pid = trans.parent.GetComponent<Floor>().id,
                    position = trans.localPosition,
                    rotation = trans.localRotation.eulerAngles,
                    Transform = trans
                });
                break;
            case ItemId.Column:
                SavingData.columns.Add(new SBIColumn
                {
                    pid = trans.parent.GetComponent<Floor>().id,
                    position = trans.localPosition,
                    rotation = trans.localRotation.eulerAngles,
                    Transform = trans
                });
                break;
            case ItemId.PalmBox:
                // The parent id is set on the PalmBox before the record reads it. Load then runs
                // as it does after a reload.
                var pb = trans.Find("Box").GetComponent<PalmBox>();
                pb.parentId = trans.parent.GetComponent<Floor>().id;
                SavingData.palmBoxs.Add(new SBIPalmBox
                {
                    pid = pb.parentId,
                    position = trans.localPosition,
                    rotation = trans.localRotation.eulerAngles,
                    Transform = trans,
                    dirt = pb.gotDirt,
                    seed = pb.gotSeeds,
                    wet = pb.wet,
                    animTime = pb.currAnimTime,
                    savingNut1Size = pb.nut_1_script.currSize,
                    savingNut2Size = pb.nut_2_script.currSize,
                    savingNut3Size = pb.nut_3_script.currSize,
                    savingWetTimer = pb.newWetTimer
                });
                pb.Load();
                break;
            case ItemId.Spikes:
                SavingData.spikes.Add(new SBISpike
                {
                    pid = trans.parent.GetComponent<Floor>().id,
                    Transform = trans,
                    position = trans.localPosition,
                    rotation = trans.localRotation.eulerAngles
                });
                break;
            case ItemId.TorchFloor:
                var ft = trans.GetComponent<FloorTorch>();
                SavingData.floorTorches.Add(new SBIFloorTorch
                {
                    pid = trans.parent.GetComponent<Floor>().id,
                    Transform = trans,
                    position = trans.localPosition,
                    rotation = trans.localRotation.eulerAngles,
                    active = ft.isActive,
                    fat = ft.gotFat,
                    timer = ft.timer
                });
                break;
            case ItemId.ResourceNet:
                SavingData.nets.Add(new SBINet
                {
                    pid = trans.parent.GetComponent<Floor>().id,
                    Transform = trans,
                    position = trans.localPosition,
                    rotation = trans.localRotation.eulerAngles
                });
                break;
            case ItemId.Bed:
                SavingData.beds.Add(new SBIBed
                {
                    pid = trans.parent.GetComponent<Floor>().id,
                    Transform = trans,
                    position = trans.localPosition,
                    rotation = trans.localRotation.eulerAngles
                });
                break;
            case ItemId.Table:
                SavingData.tables.Add(new SBITable
                {
                    pid = trans.parent.GetComponent<Floor>().id,
                    Transform = trans,
                    position = trans.localPosition,
                    rotation = trans.localRotation.eulerAngles
                });
                break;
            case ItemId.RagSmall:
                SavingData.ragSmalls.Add(new SBIRagSmall
                {
                    pid = trans.parent.GetComponent<Floor>().id,
                    Transform = trans,
                    position = trans.localPosition,
                    rotation = trans.localRotation.eulerAngles
                });
                break;
        }
    }

    /// <summary>
    /// Takes a single snapshot of the objects tagged "Ceil" and calls CheckSupport on each one
    /// still alive, waiting 0.01 s per entry so the work spreads across frames. Clearing
    /// checkSupports ends the loop after one pass. If the flag is false at start, nothing runs.
    /// </summary>
    IEnumerator CheckSupports()
    {
        var ceils = GameObject.FindGameObjectsWithTag("Ceil");
        while (checkSupports)
        {
            foreach (var c in ceils)
            {
                // Unity's overloaded bool test skips entries destroyed since the snapshot, but the
                // wait still happens for them.
                if (c)
                    c.GetComponent<Floor>().CheckSupport();
                yield return new WaitForSeconds(0.01f);
            }

            checkSupports = false;
        }
    }

    /// <summary>
    /// Plays the destroy sound at the object, destroys it at once together with its children, then
    /// purges every list of records whose Transform now reads as null. Each purge refreshes the
    /// state of its kind through Save. The file is written once at the end, and the support check
    /// starts last.
    /// </summary>
    public void RemoveBuildable(GameObject go)
    {
        FMODEventInstance_destroy.start();
        FMODEventInstance_destroy.set3DAttributes(go.To3DAttributes());

        // DestroyImmediate makes the Transform of this object, and of any pieces parented to it,
        // compare equal to null right away. The purges below rely on that.
        DestroyImmediate(go);

        // Every callback passes false, so nothing reaches disk until the SaveToFile below. Each
        // Save also refreshes stats and slots again.
        DeleteEmptyLinks(SavingData.floors,
            () =>
            {
                Save(0, false);
            });

        DeleteEmptyLinks(SavingData.stairs,
            () =>
            {
                Save(3, false);
            });

        DeleteEmptyLinks(SavingData.ceils,
            () =>
            {
                Save(4, false);
            });

        DeleteEmptyLinks(SavingData.walls,
            () =>
            {
                Save(1, false);
            });

        DeleteEmptyLinks(SavingData.columns,
            () =>
            {
                Save(9, false);
            });

        DeleteEmptyLinks(SavingData.spikes,
            () =>
            {
                Save(12, false);
            });

        DeleteEmptyLinks(SavingData.doors,
            () =>
            {
                Save(2, false);
            });

        DeleteEmptyLinks(SavingData.windows,
            () =>
            {
                Save(8, false);
            });

        DeleteEmptyLinks(SavingData.floorTorches,
            () =>
            {
                Save(14, false);
            });

        DeleteEmptyLinks(SavingData.chests,
            () =>
            {
                Save(7, false);
            });

        DeleteEmptyLinks(SavingData.nets,
            () =>
            {
                Save(15, false);
            });

        DeleteEmptyLinks(SavingData.beds,
            () =>
            {
                Save(16, false);
            });

        DeleteEmptyLinks(SavingData.tables,
            () =>
            {
                Save(17, false);
            });

        DeleteEmptyLinks(SavingData.palmBoxs,
            () =>
            {
                Save((int)EntityType.PalmBox, false);
            });

        DeleteEmptyLinks(SavingData.waterMakers,
            () =>
            {
                Save(5, false);
            });

        DeleteEmptyLinks(SavingData.ragSmalls,
            () =>
            {
                Save(99, false);
            });

        DeleteEmptyLinks(SavingData.furnaces,
            () =>
            {
                Save(6, false);
            });

        // A single write after all lists are purged and refreshed.
        SaveToFile();


        // Always started. The coroutine does nothing unless some purge set checkSupports.
        StartCoroutine(CheckSupports());
    }

    /// <summary>
    /// Removes in place and steps i back after each RemoveAt, so the element that shifts into slot
    /// i is also checked. Example: [null, null, live] removes both nulls and keeps the live one.
    /// The callback runs even when nothing was removed.
    /// </summary>
    void DeleteEmptyLinks<T>(List<T> listItems, Action afterClear) where T : SavingBuildableItem
    {
        for (var i = 0; i < listItems.Count; i++)
        {
            if (listItems[i].Transform == null)
            {
                listItems.RemoveAt(i);
                i--;
                checkSupports = true;
            }
        }

        if (afterClear != null) afterClear();
    }

    /// <summary>
    /// Runs the same Transform-null purge as DeleteEmptyLinks, with the same checkSupports and
    /// callback behaviour.
    /// </summary>
    void DeleteIfPIDNotFound<T>(List<T> listItems, Action afterClear) where T : SavingBuildableItem
    {
        for (var i = 0; i < listItems.Count; i++)
        {
            if (listItems[i].Transform == null)
            {
                listItems.RemoveAt(i);
                i--;
                checkSupports = true;
            }
        }

        if (afterClear != null) afterClear();
    }

    /// <summary>
    /// Always refreshes weather, player stats and inventory, then refreshes the one piece kind
    /// named by id. Ids with no live state, such as 2, 3, 4, 7 or 99, get only the common refresh.
    /// The file is written only when needSaveToDisk is true.
    /// </summary>
    public void Save(int id, bool needSaveToDisk)
    {
        UpdateCharStats();
        UpdateSlots();

        switch (id)
        {
            case 5:
                UpdateWatermakers();
                break;
            case 6:
                FurnacesUpdate();
                break;
            case (int)EntityType.PalmBox:
                UpdatePalmBox();
                break;
            case 0:
                UpdateFloorHP();
                break;
            case 1:
                UpdateWallTorch();
                break;
            case 14:
                FloorTorchUpdate();
                break;
            // Doors, stairs and ceilings have no extra state to refresh, so they get the same
            // result as an id that matches no case.
            case 2:
            case 3:
            case 4:
                break;
        }


        if (needSaveToDisk)
            SaveToFile();
    }

    /// <summary>
    /// Refreshes everything, then writes the file.
    /// </summary>
    public void SaveAll()
    {
        // The order among these refresh calls is free, since each one writes a separate part of
        // SavingData.
        UpdateCharStats();
        UpdateSlots();
        UpdateWatermakers();
        FurnacesUpdate();
        UpdateFloorHP();
        UpdateWallTorch();
        UpdatePalmBox();
        FloorTorchUpdate();

        SaveToFile();
    }

    /// <summary>
    /// Reads each wall's component through its Transform, so every record must have a live object.
    /// RemoveBuildable purges the walls before it calls Save(1).
    /// </summary>
    public void UpdateWallTorch()
    {
        foreach (SBIWall wallData in SavingData.walls)
        {
            var wallTorchScript = wallData.Transform.GetComponent<WallTorchController>();
            wallData.hasTourchse = wallTorchScript.hasTorches;
            wallData.tourchActive = wallTorchScript.activeTorch;
            wallData.torchRTimer = wallTorchScript.timerR;
            wallData.torchLTimer = wallTorchScript.timerL;
        }
    }

    /// <summary>
    /// Each record's fat, active and timer values are copied from its live FloorTorch, read through
    /// the record's Transform.
    /// </summary>
    void FloorTorchUpdate()
    {
        foreach (SBIFloorTorch torch in SavingData.floorTorches)
        {
            var ft = torch.Transform.GetComponent<FloorTorch>();
            torch.fat = ft.gotFat;
            torch.active = ft.isActive;
            torch.timer = ft.timer;
        }
    }

    /// <summary>
    /// Each record's wood, food, type, timer and fat values are copied from the FirePlace found
    /// under its Transform.
    /// </summary>
    public void FurnacesUpdate()
    {
        foreach (SBIFurnace furn in SavingData.furnaces)
        {
            var firePlace = furn.Transform.GetComponentInChildren<FirePlace>();
            furn.wood = firePlace.gotWood;
            furn.food = firePlace.gotFood;
            furn.type = firePlace.foodType;
            furn.timer = firePlace.timer;
            furn.fat = firePlace.gotFat;
        }
    }

    public void UpdateWatermakers()
    {
        foreach (SBIWatermaker wm in SavingData.waterMakers)
        {
            // Records without a live object are skipped here, unlike in the other refresh methods.
            if (wm.Transform != null)
            {
                var watermaker = wm.Transform.GetComponentInChildren<WaterMaker>();
                wm.gotWood = watermaker.gotWood;
                wm.gotWater = watermaker.gotWater;
                wm.gotCup = watermaker.gotCup;
                wm.cupCond = watermaker.cupCond;
                wm.timer = watermaker.timer;
                wm.ready = watermaker.ready;
            }
        }
    }

    void UpdateFloorHP()
    {
        foreach (SBIFloor floorData in SavingData.floors)
        {
            // Only health changes at run time. Id, position and rotation stay as they were
            // recorded.
            var floor = floorData.Transform.GetComponent<Floor>();
            floorData.health = floor.health;
        }
    }

    void UpdatePalmBox()
    {
        foreach (SBIPalmBox p in SavingData.palmBoxs)
        {
            var palmBox = p.Transform.Find("Box").GetComponent<PalmBox>();
            p.dirt = palmBox.gotDirt;
            p.seed = palmBox.gotSeeds;
            p.wet = palmBox.wet;
            p.animTime = palmBox.currAnimTime;

            // Nut sizes and the wet timer are refreshed only outside creative mode. In creative
            // mode they keep the values from placement or load.
            if (!GameManager.Instance.IsCreativeMode)
            {
                p.savingNut1Size = palmBox.nut_1_script.currSize;
                p.savingNut2Size = palmBox.nut_2_script.currSize;
                p.savingNut3Size = palmBox.nut_3_script.currSize;
                p.savingWetTimer = palmBox.wetTimer;
            }
        }
    }

    public void UpdateCharStats()
    {
        SavingData.weatherStats.cycle = WeatherManager.Instance.cycle;
        SavingData.weatherStats.days = WeatherManager.Instance.days;
        SavingData.weatherStats.rain = WeatherManager.Instance.rain;
        SavingData.weatherStats.rainStart = WeatherManager.Instance.rainStart;
        SavingData.weatherStats.raindEnd = WeatherManager.Instance.rainEnd;
        SavingData.weatherStats.cloudiness = WeatherManager.Instance.cloudiness;

        // The current controller position is stored as the spawn point, so Awake places the player
        // there on the next load.
        SavingData.playerStats.playerSpawnPoint = Player.Instance.fpsController.transform.position;
        SavingData.playerStats.currentHealth = Player.Instance.Stats.currentHealth;
        SavingData.playerStats.currentFood = Player.Instance.Stats.currentFood;
        SavingData.playerStats.currentWater = Player.Instance.Stats.currentWater;
        SavingData.playerStats.lvl = Player.Instance.Stats.lvl;
        SavingData.playerStats.currentExp = Player.Instance.Stats.currentExp;
        SavingData.playerStats.expToLvl = Player.Instance.Stats.expToLvl;
    }

    public void UpdateSlots()
    {
        // Runs over the saved list's length and indexes playerSlots with the same i, copying
        // element 0 of each slot's arrays.
        for (var i = 0; i < SavingData.savingPlayerSlots.Count; i++)
        {
            SavingData.savingPlayerSlots[i].propId = playerSlots[i].propID[0];
            SavingData.savingPlayerSlots[i].propCond = playerSlots[i].propCond[0];
            SavingData.savingPlayerSlots[i].propQuant = playerSlots[i].quantity[0];
            SavingData.savingPlayerSlots[i].propStack = playerSlots[i].maxStack[0];
        }
    }

    /// <summary>
    /// Parents the object to the floor whose id matches. If no match has a live Transform, the
    /// object stays where it was instantiated.
    /// </summary>
    void FindAndSetParent_Floor(int parentId, GameObject go)
    {
        var floor = FindParent(parentId, SavingData.floors);
        if (!floor)
            return;

        // Assigning parent keeps the world position. LoadBuildings sets local position and
        // rotation afterwards.
        go.transform.parent = floor;
    }

    /// <summary>
    /// Searches floors, then ceilings. The first list that gives a live Transform wins.
    /// </summary>
    void FindAndSetParent_FloorCeil(int parentId, GameObject go)
    {
        var floor = FindParent(parentId, SavingData.floors);
        if (!floor)
        {
            floor = FindParent(parentId, SavingData.ceils);
            if (!floor)
                return;
        }

        go.transform.parent = floor;
    }

    /// <summary>
    /// Searches floors, then ceilings, then stairs. Their ids come from one counter, so a pid names
    /// at most one of them.
    /// </summary>
    void FindAndSetParent_FloorCeilStair(int parentId, GameObject go)
    {
        var floor = FindParent(parentId, SavingData.floors);
        if (!floor)
        {
            floor = FindParent(parentId, SavingData.ceils);
            if (!floor)
            {
                floor = FindParent(parentId, SavingData.stairs);
                if (!floor)
                    return;
            }
        }

        go.transform.parent = floor;
    }

    /// <summary>
    /// Linear search that returns the Transform of the first record with a matching id, which can
    /// be null if that record is not built yet. One overload exists for each record type that
    /// carries an id.
    /// </summary>
    Transform FindParent(int needleId, List<SBIFloor> floors)
    {
        for (var i = 0; i < floors.Count; i++)
            if (needleId == floors[i].id)
                return floors[i].Transform;

        return null;
    }

    Transform FindParent(int needleId, List<SBICeil> ceils)
    {
        for (var i = 0; i < ceils.Count; i++)
            if (needleId == ceils[i].id)
                return ceils[i].Transform;

        return null;
    }

    Transform FindParent(int needleId, List<SBIStair> stairs)
    {
        for (var i = 0; i < stairs.Count; i++)
            if (needleId == stairs[i].id)
                return stairs[i].Transform;

        return null;
    }


    /// <summary>
    /// Fixed table from ItemId to prefab slot. Any other id creates an empty GameObject named
    /// "Undefined" in the scene, and Instantiate then clones it.
    /// </summary>
    GameObject GetPrefabObject(ItemId id)
    {
        switch (id)
        {
            case ItemId.Floor:
                return prefabs[0];
            case ItemId.Wall:
                return prefabs[1];
            case ItemId.Door:
                return prefabs[2];
            case ItemId.Stairs:
                return prefabs[3];
            case ItemId.Ceil:
                return prefabs[4];
            case ItemId.Watermaker:
                return prefabs[5];
            case ItemId.Fireplace:
                return prefabs[6];
            case ItemId.Chest:
                return prefabs[7];
            case ItemId.Window:
                return prefabs[8];
            case ItemId.Column:
                return prefabs[9];
            case ItemId.PalmBox:
                return prefabs[11];
            case ItemId.Spikes:
                return prefabs[12];
            case ItemId.TorchWall:
                return prefabs[13];
            case ItemId.TorchFloor:
                return prefabs[14];
            case ItemId.ResourceNet:
                return prefabs[15];
            case ItemId.Bed:
                return prefabs[16];
            case ItemId.Table:
                return prefabs[17];
            case ItemId.RagSmall:
                return prefabs[18];
            default:
                return new GameObject("Undefined");
        }
    }
}
