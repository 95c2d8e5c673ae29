namespace Raft.Enums
{
    /// <summary>
    /// Kinds of saved building, as SaveLoadManager.Save(id, ...) switches on them.
    /// </summary>
    public enum EntityType
    {
        Floor = 0,
        Wall = 1,
        Door = 2,
        Stairs = 3,
        Ceil = 4,
        Watermaker = 5,
        Fireplace = 6,
        PalmBox = 11,
        TorchFloor = 14
    }
}
