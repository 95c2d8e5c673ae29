/*
 * A saved buildable-item record that adds only an int pid field.
 */
namespace Scripts.SaveLoad.Model
{
    [System.Serializable]
    public class SBINet : SavingBuildableItem
    {
        public int pid;
    }
}
