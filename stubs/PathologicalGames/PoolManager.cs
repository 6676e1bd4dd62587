// Stand-in for PathologicalGames' PoolManager (object pooling): named pools that spawn and despawn prefab instances.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    /// <summary>The pools by name; naming a pool with the indexer creates it.</summary>
    public sealed class SpawnPoolsDict
    {
        readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

        public bool ContainsKey(string poolName) => pools.ContainsKey(poolName);

        public SpawnPool this[string poolName]
        {
            get
            {
                if (!pools.TryGetValue(poolName, out SpawnPool pool)) pools[poolName] = pool = new SpawnPool(poolName);
                return pool;
            }
        }
    }

    public sealed class SpawnPool
    {
        readonly string poolName;
        readonly Dictionary<Transform, Transform> prefabOf = new Dictionary<Transform, Transform>();
        readonly List<Transform> despawned = new List<Transform>();
        readonly Dictionary<string, Transform> prefabs = new Dictionary<string, Transform>();
        GameObject root;

        public SpawnPool(string poolName)
        {
            this.poolName = poolName;
        }

        /// <summary>The object the pool's instances live under, made on first use (again after a scene load).</summary>
        public Transform Root
        {
            get
            {
                if (root == null) root = new GameObject("Pool " + poolName);
                return root.transform;
            }
        }

        public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot) => Spawn(prefab, pos, rot, null);

        /// <summary>Adds a prefab to the pool's list (a scene's pool lists its prefabs), so it can be spawned by name.</summary>
        public void CreatePrefabPool(PrefabPool prefabPool) => prefabs[prefabPool.prefab.name] = prefabPool.prefab;

        /// <summary>Spawns the listed prefab of that name.</summary>
        public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot) => Spawn(prefabs[prefabName], pos, rot, null);

        /// <summary>Reuses a despawned instance of the prefab or clones one, places it and activates it (OnEnable runs).</summary>
        public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot, Transform parent)
        {
            despawned.RemoveAll(t => t == null);
            Transform under = parent != null ? parent : Root;
            Transform inst = despawned.Find(t => prefabOf[t] == prefab);
            if (inst == null)
            {
                inst = Object.Instantiate(prefab, pos, rot, under);
                prefabOf[inst] = prefab;
            }
            else
            {
                despawned.Remove(inst);
                inst.SetParent(under, false);
                inst.position = pos;
                inst.rotation = rot;
            }
            inst.gameObject.SetActive(true);
            return inst;
        }

        /// <summary>Deactivates the instance and keeps it for reuse; one the pool did not spawn is only deactivated.</summary>
        public void Despawn(Transform instance)
        {
            if (instance == null) return;
            instance.gameObject.SetActive(false);
            if (prefabOf.ContainsKey(instance) && !despawned.Contains(instance)) despawned.Add(instance);
        }

        /// <summary>Despawns and moves the instance under parent (null: back under the pool's root).</summary>
        public void Despawn(Transform instance, Transform parent)
        {
            Despawn(instance);
            if (instance != null) instance.SetParent(parent != null ? parent : Root, false);
        }
    }

    /// <summary>One prefab of a pool's list.</summary>
    public sealed class PrefabPool
    {
        public Transform prefab;

        public PrefabPool(Transform prefab)
        {
            this.prefab = prefab;
        }
    }
}
