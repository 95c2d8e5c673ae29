using Raft.Enums;
using UnityEngine;

namespace Scripts.Items
{
    /// <summary>
    /// A placed item piece (a small rag), with the item it stands for.
    /// </summary>
    public class BuildItem : MonoBehaviour
    {
        public ItemId itemId;
    }
}
