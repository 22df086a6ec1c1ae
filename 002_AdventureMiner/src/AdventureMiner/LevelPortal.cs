using System.Collections.Generic;
using UnityEngine;

namespace AdventureMiner
{
    /// <summary>
    /// The portal to the next zone: shown only while a next zone exists.
    /// </summary>
    public class LevelPortal : MonoBehaviour
    {
        private static readonly List<LevelPortal> portals = new List<LevelPortal>();
        private static bool hasNext = true;

        private void Awake()
        {
            portals.Add(this);
            gameObject.SetActive(hasNext);
        }

        private void OnDestroy()
        {
            portals.Remove(this);
        }

        // The miner who walks in enters the next zone, at its spawn point
        private void OnTriggerEnter(Collider other)
        {
            Zone next = LevelManager.NextZone;
            if (next == null || !other.CompareTag("Miner")) return;
            Miner.Instance.ZoneActive = next;
            Zone.OnPlayerEnteredZone?.Invoke(next.id, next.zoneName);
            Miner.Instance.transform.position = next.SpawnPoint.position;
            Miner.Instance.transform.rotation = next.SpawnPoint.rotation;
        }

        public static void SetNextPortal(bool next)
        {
            hasNext = next;
            foreach (LevelPortal portal in portals)
                portal.gameObject.SetActive(next);
        }
    }
}
