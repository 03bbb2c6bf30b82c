// Stand-in for PoolManager (PathologicalGames): PrefabPool, the instances of one prefab within a SpawnPool.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public class PrefabPool
    {
        public Transform prefab;
        public int preloadAmount = 1;  // instances made, inactive, when the pool is created
        public int limitAmount = 100;  // PoolManager honours it only with limitInstances, which the game never sets
        internal SpawnPool spawnPool;
        internal readonly List<Transform> spawned = new List<Transform>(), despawned = new List<Transform>();

        public PrefabPool(Transform prefab) { this.prefab = prefab; }

        internal Transform SpawnNew() => Object.Instantiate(prefab, spawnPool.transform);
    }
}
