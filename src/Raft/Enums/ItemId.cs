namespace Raft.Enums
{
    /// <summary>
    /// Item ids as slots hold them (Pickable.propID); 0 is an empty slot. Inventory items carry the
    /// ids that ItemInfo_Manager.GetItemNameById names (its name key in brackets where it differs);
    /// the start items, the tutorial and the floating debris use the same raw ids. Items with no
    /// name there and the build pieces take numbers nothing else uses.
    /// </summary>
    public enum ItemId
    {
        Wood = 1,                   // Planks
        Dirt = 3,
        CoconutSeed = 6,            // PalmSeeds
        EmptyBottle = 7,            // Bucket
        FullBottleOfDirtyWater = 8, // WaterBucket
        Axe = 13,
        RawFish = 15,
        CookedFish = 16,
        RawMeat = 17,               // SharkMeat
        CookedMeat = 18,            // CoockedSharkMeat
        Spear = 19,
        EmptyCup = 30,              // Cup
        CupOfWater = 31,
        Oil = 32,                   // FishFatCup
        FullBottleOfWater = 35,     // WaterBottle
        FruitSalad = 36,            // Coconut (eaten for food and water)
        RagSmall = 45,

        iBackpack = 46,
        iShirt = 47,
        iBoots = 48,

        // Build pieces, in the order of SaveLoadManager.GetPrefabObject (10 unused there too).
        Floor = 100,
        Wall = 101,
        Door = 102,
        Stairs = 103,
        Ceil = 104,
        Watermaker = 105,
        Fireplace = 106,
        Chest = 107,
        Window = 108,
        Column = 109,
        PalmBox = 111,
        Spikes = 112,
        TorchWall = 113,
        TorchFloor = 114,
        ResourceNet = 115,
        Bed = 116,
        Table = 117
    }
}
