// Stand-in for the EZ_Pooling plug-in (EZ_Pooling.EZ_PoolManager). Own code written from the game's
// calls: Spawn reuses an instance of the prefab that Despawn gave back, or instantiates a new one;
// Despawn deactivates an instance and gives it back for reuse.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace EZ_Pooling
{
    public static class EZ_PoolManager
    {
        static Dictionary<Transform, List<Transform>> pools = new Dictionary<Transform, List<Transform>>();
        static HashSet<Transform> despawned = new HashSet<Transform>();

        internal static void Reset()
        {
            pools = new Dictionary<Transform, List<Transform>>();
            despawned = new HashSet<Transform>();
        }

        public static Transform Spawn(Transform prefab, Vector3 position, Quaternion rotation)
        {
            if (!pools.TryGetValue(prefab, out var pool)) pools[prefab] = pool = new List<Transform>();
            pool.RemoveAll(t => t == null);
            var free = pool.FirstOrDefault(despawned.Contains);
            if (free == null)
            {
                free = Object.Instantiate(prefab, position, rotation);
                pool.Add(free);
                return free;
            }
            despawned.Remove(free);
            free.parent = null;
            free.position = position;
            free.rotation = rotation;
            free.gameObject.SetActive(true);
            return free;
        }

        public static void Despawn(Transform instance)
        {
            if (instance == null) return;
            instance.gameObject.SetActive(false);
            despawned.Add(instance);
        }
    }
}
