/*
 * Spawns a named prefab from the inspector list under a holder object found by name, and creates
 * the holder on first use. Instance is set in Awake, so callers need this object awake first.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AdventureMiner
{
    /// <summary>
    /// Spawns copies of its named prefabs under a holder object of the given name.
    /// </summary>
    public class PoolManager : MonoBehaviour
    {
        public static PoolManager Instance { get; private set; }

        [SerializeField] private List<GameObject> prefabs;

        private void Awake()
        {
            Instance = this;
        }

        public GameObject Spawn(string prefabName, string holderName, Vector3 position, Quaternion rotation)
        {
            // Later spawns with the same holder name group under that one object.
            GameObject holder = GameObject.Find(holderName) ?? new GameObject(holderName);
            GameObject prefab = prefabs.Find(p => p.name == prefabName);
            GameObject spawned = Instantiate(prefab, position, rotation, holder.transform);
            // Activated in case the prefab asset is stored inactive.
            spawned.SetActive(true);
            return spawned;
        }
    }
}
