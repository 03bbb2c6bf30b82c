// Stand-in for PoolManager (PathologicalGames): SpawnPool and PrefabPool, reusing despawned instances.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    // A pool of pools, one per prefab; made as Unity does: new GameObject("pool").AddComponent<SpawnPool>().
    // Spawned and despawned instances are kept under the pool's own transform.
    public class SpawnPool : MonoBehaviour
    {
        readonly List<PrefabPool> prefabPools = new List<PrefabPool>();

        public PrefabPool GetPrefabPool(Transform prefab) => prefabPools.Find(p => p.prefab == prefab);

        public void CreatePrefabPool(PrefabPool prefabPool)
        {
            if (GetPrefabPool(prefabPool.prefab) != null) return;
            prefabPool.spawnPool = this;
            prefabPools.Add(prefabPool);
            for (int i = 0; i < prefabPool.preloadAmount; i++)
            {
                var inst = prefabPool.SpawnNew();
                inst.gameObject.SetActive(false);
                prefabPool.despawned.Add(inst);
            }
        }

        // A prefab with no PrefabPool yet gets one on the fly. The instance comes back at the world origin, active.
        public Transform Spawn(Transform prefab)
        {
            var pool = GetPrefabPool(prefab);
            if (pool == null) CreatePrefabPool(pool = new PrefabPool(prefab));
            pool.despawned.RemoveAll(t => t == null);
            Transform inst;
            if (pool.despawned.Count > 0) { inst = pool.despawned[0]; pool.despawned.RemoveAt(0); }
            else inst = pool.SpawnNew();
            pool.spawned.Add(inst);
            inst.SetParent(transform);
            inst.position = Vector3.zero;
            inst.rotation = Quaternion.identity;
            inst.gameObject.SetActive(true);
            return inst;
        }

        public void Despawn(Transform instance)
        {
            var pool = prefabPools.Find(p => p.spawned.Contains(instance));
            if (pool == null) { Debug.Log("SpawnPool " + name + ": " + instance.name + " was not spawned by this pool"); return; }
            pool.spawned.Remove(instance);
            pool.despawned.Add(instance);
            instance.gameObject.SetActive(false);
            instance.SetParent(transform);
        }
    }
}
