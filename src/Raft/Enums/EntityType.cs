namespace Raft.Enums
{
    /// <summary>
    /// Kinds of saved building, as SaveLoadManager.Save(id, ...) switches on them.
    /// </summary>
    public enum EntityType
    {
        PalmBox = 11
    }
}
