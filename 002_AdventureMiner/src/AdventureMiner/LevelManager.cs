/*
 * Owns the zone list for the run. At startup it gathers every Zone by id, picks the zone to resume
 * from using the saved index and the miner's position, shows only that zone and moves the miner to
 * its spawn point. Later, zone-entry events switch the active zone and update the portal and quest
 * lobby. The first copy saves the reached index to PlayerPrefs when it is destroyed. Static
 * accessors expose the ore table, current zone, player miner and next zone.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace AdventureMiner
{
    /// <summary>
    /// The negative order runs this script's callbacks ahead of scripts at the default order 0.
    /// </summary>
    [DefaultExecutionOrder(-3)]
    public class LevelManager : MonoBehaviour {
        public static OreTable OreTable => instance.oreTable;
        public static int CurrentZone => instance.currentZone;
        public static Miner PlayerMiner => instance.playerMiner;
        /// <summary>
        /// Null when no zone has the next id.
        /// </summary>
        public static Zone NextZone => instance.zones.TryGetValue(instance.currentZone + 1, out Zone zone) ? zone : null;
        
        public static Action<int> OnLevelStarted;
        public static Action OnNewZoneDiscovered;
        
        [SerializeField] private OreTable oreTable;

        private Dictionary<int, Zone> zones;
        private int savedZone;
        
        private Miner playerMiner;
        private int currentZone;
        private static LevelManager instance;
        
        private bool SingletonAwake() {
            if (instance != null) {
                Destroy(gameObject);
                return false;
            }

            instance = this;
            DontDestroyOnLoad(gameObject);
            
            return true;
        }

        private void Awake() {
            if (!SingletonAwake()) return;

            Zone.OnPlayerEnteredZone += PlayerEnteredZone;

            if (LayerMask.NameToLayer("Ground") == -1) {
                Debug.LogError("Please create a layer named Ground.");
            }
            
            if (LayerMask.NameToLayer("Wall") == -1) {
                Debug.LogError("Please create a layer named Wall.");
            }

            playerMiner = GameObject.FindObjectOfType<Miner>();
            
            var zoneArray = GameObject.FindObjectsOfType<Zone>();
            zones = new Dictionary<int, Zone>();
            foreach (var zone in zoneArray) {
                // Zone ids must be unique, because Add throws on a duplicate key. A zone with id 0
                // must exist for the lookups below.
                zones.Add(zone.ZoneID, zone);
            }
            
            savedZone = PlayerPrefs.GetInt("CURRENT_ZONE", 0);
            // The saved index is limited by the zone count, so with ids 0 to 5 a saved 9 becomes
            // 5.
            savedZone = Mathf.Clamp(savedZone, 0, zones.Count - 1);
            

            currentZone = 0;
            Debug.Log(savedZone);
            
            // Walks up from zone 0 toward the saved zone. A missing id stops the walk at the last
            // present zone and lowers the saved index to it. A zone whose spawn point lies within
            // 3 units of the miner on the horizontal plane stops the walk one zone earlier: with a
            // saved 4 and the miner beside zone 3's spawn, currentZone ends at 2 while savedZone
            // stays 4.
            while (currentZone < savedZone) {
                currentZone++;

                if (!zones.ContainsKey(currentZone)) {
                    currentZone--;
                    savedZone = currentZone;
                    break;
                }
                
                var zone = zones[currentZone];
                if (Vector3.Distance(new Vector3(zone.SpawnPoint.position.x, 0, zone.SpawnPoint.position.z), 
                    new Vector3(playerMiner.transform.position.x, 0, playerMiner.transform.position.z)) > 3f) continue;

                currentZone--;
                break;
            }
            
            foreach (var zone in zones) {
                zone.Value.gameObject.SetActive(false);
            }

            zones[currentZone].gameObject.SetActive(true);
            LevelPortal.SetNextPortal(zones.ContainsKey(currentZone + 1));
            
            playerMiner.transform.position = zones[currentZone].SpawnPoint.position;
            playerMiner.transform.rotation = zones[currentZone].SpawnPoint.rotation;

            QuestManager.Instance.Lobby = zones[currentZone].Lobby;
            QuestManager.Instance.FindQuestGivers();
        }

        private void Start() {
            zones[currentZone].LevelStart();
            
            OnLevelStarted?.Invoke(savedZone);
        }

        private void OnDestroy() {
            // A copy that gave way to the first one has no zone to save
            if (instance != this) return;
            Zone.OnPlayerEnteredZone -= PlayerEnteredZone;
            PlayerPrefs.SetInt("CURRENT_ZONE", savedZone);
        }
        
        private void PlayerEnteredZone(int id, string zoneName) {
            zones[currentZone].gameObject.SetActive(false);
            currentZone = id;
            savedZone = id;
            zones[currentZone].gameObject.SetActive(true);
            
            LevelPortal.SetNextPortal(zones.ContainsKey(currentZone + 1));
            
            QuestManager.Instance.Lobby = zones[currentZone].Lobby;
            if (currentZone == 13) {
                QuestManager.Instance.FindQuestGivers();
            }

            zones[currentZone].LevelStart();
            OnNewZoneDiscovered?.Invoke();
        }
    }
}
