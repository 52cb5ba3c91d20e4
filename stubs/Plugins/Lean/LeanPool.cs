/*
 * Stand-in for the Lean Pool asset: Spawn reuses a despawned copy of the same prefab (or makes a
 * new one), Despawn deactivates a spawned object and keeps it for reuse, now or after a delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Lean
{
    public class LeanPool : MonoBehaviour
    {
        private static readonly Dictionary<GameObject, GameObject> prefabOf = new Dictionary<GameObject, GameObject>();
        private static readonly Dictionary<GameObject, Stack<GameObject>> despawned = new Dictionary<GameObject, Stack<GameObject>>();
        private static LeanPool runner;

        public static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation, Transform parent = null)
        {
            Stack<GameObject> free;
            GameObject clone = null;
            if (despawned.TryGetValue(prefab, out free))
            {
                while (free.Count > 0 && clone == null) clone = free.Pop();
            }
            if (clone == null)
            {
                // Clones are made only on demand here, with no preload and no capacity limit, both
                // of which Lean Pool's pools offer.
                clone = Instantiate(prefab, position, rotation, parent);
                prefabOf[clone] = prefab;
                return clone;
            }
            clone.transform.SetParent(parent, false);
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            // No OnSpawn notice reaches the clone here, unlike Lean Pool, whose pools can send one
            // on spawn and on despawn.
            clone.SetActive(true);
            return clone;
        }

        public static T Spawn<T>(T prefab, Vector3 position, Quaternion rotation, Transform parent = null) where T : Component
        {
            return Spawn(prefab.gameObject, position, rotation, parent).GetComponent<T>();
        }

        public static void Despawn(GameObject clone, float delay = 0f)
        {
            if (clone == null) return;
            if (delay > 0f)
            {
                if (runner == null) runner = new GameObject("LeanPool").AddComponent<LeanPool>();
                runner.StartCoroutine(DespawnLater(clone, delay));
                return;
            }
            GameObject prefab;
            if (!prefabOf.TryGetValue(clone, out prefab))
            {
                Destroy(clone);
                return;
            }
            clone.SetActive(false);
            Stack<GameObject> free;
            if (!despawned.TryGetValue(prefab, out free)) despawned[prefab] = free = new Stack<GameObject>();
            if (!free.Contains(clone)) free.Push(clone);
        }

        private static IEnumerator DespawnLater(GameObject clone, float delay)
        {
            yield return new WaitForSeconds(delay);
            Despawn(clone);
        }
    }
}
