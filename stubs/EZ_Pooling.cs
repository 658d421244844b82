// Stand-in for the EZ_Pooling plug-in (EZ_Pooling.EZ_PoolManager). Own code written from the game's
// calls: Spawn reuses a despawned instance of the prefab or instantiates a new one; Despawn
// deactivates an instance for reuse.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace EZ_Pooling
{
    public static class EZ_PoolManager
    {
        static Dictionary<Transform, List<Transform>> pools = new Dictionary<Transform, List<Transform>>();

        internal static void Reset() => pools = new Dictionary<Transform, List<Transform>>();

        public static Transform Spawn(Transform prefab, Vector3 position, Quaternion rotation)
        {
            if (!pools.TryGetValue(prefab, out var pool)) pools[prefab] = pool = new List<Transform>();
            pool.RemoveAll(t => t == null);
            var free = pool.FirstOrDefault(t => !t.gameObject.activeSelf);
            if (free == null)
            {
                free = Object.Instantiate(prefab, position, rotation);
                pool.Add(free);
                return free;
            }
            free.parent = null;
            free.position = position;
            free.rotation = rotation;
            free.gameObject.SetActive(true);
            return free;
        }

        public static void Despawn(Transform instance)
        {
            if (instance != null) instance.gameObject.SetActive(false);
        }
    }
}
