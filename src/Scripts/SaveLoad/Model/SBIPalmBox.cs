namespace Scripts.SaveLoad.Model
{
    /// <summary>
    /// A planter: what it holds, how far the palm has grown, its three coconuts and the wet timer.
    /// </summary>
    [System.Serializable]
    public class SBIPalmBox : SavingBuildableItem
    {
        public int pid;
        public bool dirt;
        public bool seed;
        public bool wet;
        public float animTime;
        public float savingNut1Size;
        public float savingNut2Size;
        public float savingNut3Size;
        public float savingWetTimer;
    }
}
