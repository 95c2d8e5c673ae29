/*
 * Plain data classes that Newtonsoft turns into the save file. They include records for one
 * inventory slot, player stats and weather, a base record for placed pieces with position,
 * rotation and an unserialized Transform link, and one subclass per piece kind. SavingData holds
 * one list per kind plus the shared id counter. Floors, ceilings and stairs carry an id, and
 * pieces placed on them store that id as pid. Every reference field starts null, so ResetSave or
 * deserialization must fill them before use.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Scripts.SaveLoad.Model;
using UnityEngine;

[System.Serializable]
public class BaseSavingItem
{
}

[System.Serializable]
public class BSIPlayerSlots : BaseSavingItem
{
    /// <summary>
    /// Mirrors element 0 of one inventory slot's condition, id, quantity and max-stack arrays.
    /// </summary>
    public int propCond;
    public int propId;
    public int propQuant;
    public int propStack;
}

[System.Serializable]
public class BSIPlayerStats : BaseSavingItem
{
    /// <summary>
    /// The controller position at the last UpdateCharStats, restored by Awake on load.
    /// </summary>
    public Vector3 playerSpawnPoint;
    public float currentHealth;
    public float currentFood;
    public float currentWater;
    public int lvl;
    public float currentExp;
    public float expToLvl;
}

[System.Serializable]
public class BSIWeatherStats : BaseSavingItem
{
    public float cycle = 0;
    public int days;
    public bool rain = false;
    public int rainStart = 0;
    /// <summary>
    /// Copied to and from WeatherManager.rainEnd.
    /// </summary>
    public int raindEnd = 0;
    public float cloudiness = 0;
}

[System.Serializable]
public class SavingBuildableItem : BaseSavingItem
{
    /// <summary>
    /// In-memory link to the scene object. It is never written to the file, so after loading it
    /// stays null until LoadBuildings fills it. RemoveBuildable treats null as a removed piece.
    /// </summary>
    [JsonIgnore] public Transform Transform;
    /// <summary>
    /// Recorded from the piece's localPosition and localRotation.eulerAngles, so these values are
    /// relative to the parent piece.
    /// </summary>
    public Vector3 position;
    public Vector3 rotation;
}

[System.Serializable]
public class SBIBed : SavingBuildableItem
{
    public int pid;
}

[System.Serializable]
public class SBICeil : SavingBuildableItem
{
    /// <summary>
    /// Taken from the same floorLastId counter as floors and stairs.
    /// </summary>
    public int id;
    public int pid;
    public float health;
}

[System.Serializable]
public class SBIChest : SavingBuildableItem
{
    public int pid;
    /// <summary>
    /// Indexed by chest slot. LoadBuildings reads entry i into slot i.
    /// </summary>
    public List<int> conds;
    public List<int> IDs;
    public List<int> quants;
    public List<int> stacks;
}

[System.Serializable]
public class SBIColumn : SavingBuildableItem
{
    public int pid;
}

[System.Serializable]
public class SBIDoor : SavingBuildableItem
{
    public int pid;
}

[System.Serializable]
public class SBIFloor : SavingBuildableItem
{
    /// <summary>
    /// Other pieces store this value as their pid. The first floor of a new game gets 0.
    /// </summary>
    public int id;
    public float health;
}

[System.Serializable]
public class SBIFloorTorch : SavingBuildableItem
{
    public int pid;
    public bool active;
    public float timer;
    public bool fat;
}

[System.Serializable]
public class SBIFurnace : SavingBuildableItem
{
    public int pid;
    public bool fat;
    public bool food;
    public float timer;
    public int type;
    public bool wood;
}

[System.Serializable]
public class SBISpike : SavingBuildableItem
{
    public int pid;
}

[System.Serializable]
public class SBIStair : SavingBuildableItem
{
    public int id;
    public int pid;
    public float health;
}

[System.Serializable]
public class SBITable : SavingBuildableItem
{
    public int pid;
}

[System.Serializable]
public class SBIWall : SavingBuildableItem
{
    public int pid;
    /// <summary>
    /// Copied to and from WallTorchController.hasTorches, and tourchActive to and from activeTorch.
    /// </summary>
    public int hasTourchse;
    public int tourchActive;
    public float torchLTimer;
    public float torchRTimer;
}

[System.Serializable]
public class SBIWatermaker : SavingBuildableItem
{
    public int pid;
    public bool gotCup;
    public int cupCond;
    public bool ready;
    public float timer;
    public bool gotWater;
    public bool gotWood;
}

[System.Serializable]
public class SBIWindow : SavingBuildableItem
{
    public int pid;
}

[System.Serializable]
public class SavingData
{
    /// <summary>
    /// All of these start null. ResetSave fills every one of them.
    /// </summary>
    public BSIWeatherStats weatherStats = null; // weather
    public BSIPlayerStats playerStats = null; // player
    public List<BSIPlayerSlots> savingPlayerSlots = null; // player inventory

    public List<SBIBed> beds = null; //beds
    public List<SBICeil> ceils = null; // ceils
    public List<SBIChest> chests = null; // chests
    public List<SBIColumn> columns = null; // columns
    public List<SBIDoor> doors = null; // doors
    public List<SBIFloor> floors = null; // floors
    public List<SBIFurnace> furnaces = null; // furnaces
    public List<SBINet> nets = null; // nets
    public List<SBIPalmBox> palmBoxs = null; // palm boxs
    public List<SBISpike> spikes = null; // spikes
    public List<SBIStair> stairs = null; // stairs
    public List<SBITable> tables = null; // tables
    public List<SBIWall> walls = null; // walls
    public List<SBIWatermaker> waterMakers = null; // water makers
    public List<SBIWindow> windows = null; // windows
    public List<SBIRagSmall> ragSmalls = null; // small rags
    public List<SBIFloorTorch> floorTorches = null; // torches

    /// <summary>
    /// The next id to hand to a floor, stair or ceiling. It is incremented after each use and
    /// persisted, so ids stay unique across loads.
    /// </summary>
    public int floorLastId = 0;

    /// <summary>
    /// Replaces everything with fresh defaults: level 1, food, health and water all at 1, 100 exp
    /// to the next level, spawn at (0, 2, 0), and empty piece lists. It reads
    /// SaveLoadManager.Instance, so that instance and its playerSlots must exist.
    /// </summary>
    public void ResetSave()
    {
        floorLastId = 0;
        weatherStats = new BSIWeatherStats();


        playerStats = new BSIPlayerStats()
        {
            lvl = 1,
            currentExp = 0,
            currentFood = 1,
            currentHealth = 1,
            currentWater = 1,
            expToLvl = 100,
            playerSpawnPoint = new Vector3(0, 2, 0)
        };

        savingPlayerSlots = new List<BSIPlayerSlots>();
        // Creates one empty slot record per scene slot, so the two lists match in length for a
        // fresh save.
        for (var i = 0; i < SaveLoadManager.Instance.playerSlots.Count; i++)
        {
            savingPlayerSlots.Add(new BSIPlayerSlots()
            {
                propCond = 0,
                propId = 0,
                propQuant = 0,
                propStack = 0
            });
        }

        beds = new List<SBIBed>();
        ceils = new List<SBICeil>();
        chests = new List<SBIChest>();
        columns = new List<SBIColumn>();
        doors = new List<SBIDoor>();
        floors = new List<SBIFloor>();
        furnaces = new List<SBIFurnace>();
        nets = new List<SBINet>();
        palmBoxs = new List<SBIPalmBox>();
        spikes = new List<SBISpike>();
        stairs = new List<SBIStair>();
        tables = new List<SBITable>();
        walls = new List<SBIWall>();
        waterMakers = new List<SBIWatermaker>();
        windows = new List<SBIWindow>();
        ragSmalls = new List<SBIRagSmall>();
        floorTorches = new List<SBIFloorTorch>();
    }
}
