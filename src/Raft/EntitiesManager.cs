using System.Collections.Generic;
using CyneVik.Utils;
using Raft.Enums;
using UnityEngine;

namespace Raft
{
    /// <summary>
    /// The build pieces by item: the scene's phantom shown while placing (with BoxCollider,
    /// CheckFreeSpace and PhantomScript) and the prefab that gets placed.
    /// </summary>
    public class EntitiesManager : SimpleSingleton<EntitiesManager>
    {
        public Dictionary<ItemId, GameObject> phantoms = new Dictionary<ItemId, GameObject>();
        public Dictionary<ItemId, GameObject> itemPrefabs = new Dictionary<ItemId, GameObject>();
    }
}
