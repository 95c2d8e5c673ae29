/*
 * A serializable SavingBuildableItem subtype whose only addition is an int pid.
 */
namespace Scripts.SaveLoad.Model
{
    [System.Serializable]
    public class SBIRagSmall : SavingBuildableItem
    {
        public int pid;
    }
}
