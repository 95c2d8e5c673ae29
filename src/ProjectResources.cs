using Raft.Enums;

/// <summary>
/// What a fireplace holds. The values are the item ids: Interactions hands slot ids to
/// FirePlace.SetFood and reads foodType back as an item id.
/// </summary>
public enum ProjectResources
{
    noType = 0,
    rawFish = (int)ItemId.RawFish,
    fishFry = (int)ItemId.CookedFish,
    rawShark = (int)ItemId.RawMeat,
    sharkFry = (int)ItemId.CookedMeat,
    wood = (int)ItemId.Wood
}
