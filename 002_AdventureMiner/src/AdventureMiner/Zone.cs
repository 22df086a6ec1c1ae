/*
 * Tracks one mining zone's progress and exposes it through static events. Awake publishes the zone
 * as Current. LevelStart loads the zone and then subscribes to each saved block's active, mined,
 * key and fossil events. Mining recounts the collected blocks, reports the completion fraction and
 * can drop a key when the completion percent crosses a threshold. The Miner-tagged trigger sets
 * and clears the miner's active zone. The world is saved on pause and on destroy, but only once
 * loading has finished.
 */
using System;
using System.Linq;
using Easy.Common;
using UnityEngine;

namespace AdventureMiner
{
    /// <summary>
    /// Execution order -1 makes this Awake run before scripts at the default order 0, so Current is
    /// set before they wake.
    /// </summary>
    [DefaultExecutionOrder(-1)]
    public class Zone : MonoBehaviour
    {
        private void Awake()
        {
            // Only one zone is kept, so the last zone to wake becomes Current.
            Current = this;
        }

        /// <summary>
        /// Loads the zone and starts counting its blocks, fossils and keys.
        /// </summary>
        public void LevelStart()
        {
            // Subscription follows LoadGame, which calls SaveManager.LoadZone, so the handlers
            // attach to the block list as it stands after loading.
            LoadGame();
            foreach( MiningBlock block in SaveManager.Current.SaveZone.miningBlocks )
            {
                block.onActive += ActiveBlocksDefined;
                block.onMine += BlockMined;
                block.onKeyCollected += KeyCollected;
                block.onFossilFound += FossilFound;
            }
        }

        private void OnTriggerEnter( Collider other )
        {
            if( other.CompareTag("Miner") )
            {
                Miner.Instance.ZoneActive = this;
                if(OnPlayerEnteredZone!=null) OnPlayerEnteredZone(id,zoneName);
            }
        }

        private void OnTriggerExit( Collider other )
        {
            if(other.CompareTag("Miner") )
            {
                // Clears the miner's active zone no matter which zone is set. The exit event
                // receives the count from before the forced recount below.
                Miner.Instance.ZoneActive = null;
                if(OnPlayerExitedZone!=null) OnPlayerExitedZone(id,numberOfCollectables);
                
                UpdateNumberOfCollectables(true);
            }
        }

        private void OnDisable()
        {
            foreach( MiningBlock block in SaveManager.Current.SaveZone.miningBlocks )
            {
                block.onActive -= ActiveBlocksDefined;
                block.onMine -= BlockMined;
                block.onKeyCollected -= KeyCollected;
                block.onFossilFound -= FossilFound;
            }
        }

        private void OnApplicationPause( bool pause )
        {
            SaveGame();
        }

        private void OnDestroy()
        {
            SaveGame();
        }

        private void ActiveBlocksDefined( int quantity )
        {
            activeBlocks += quantity;
        }

        /// <summary>
        /// Completion is read before the recount, so a key drops only when this block crosses a
        /// threshold. With thresholds {50}, going from 49 to 50 drops one key. Crossing several
        /// thresholds at once still drops only one.
        /// </summary>
        private void BlockMined( MiningBlock block )
        {
            int completionBefore = ZoneCompletion;
            UpdateNumberOfCollectables();
            if (keyPrefab == null || !keyDropPercent.Any(pct => completionBefore < pct && ZoneCompletion >= pct)) return;
            // A key drops at the block just mined; collecting it tells the block
            Instantiate(keyPrefab, block.transform.position, Quaternion.identity).GetComponent<Key>().onCollected = () => block.onKeyCollected?.Invoke();
            OnKeyDropped?.Invoke();
        }

        private void FossilFound(FossilDefinition fossilDef)
        {
            fossilsCollected++;
            if(OnZoneFossilCountChanged!=null) OnZoneFossilCountChanged(fossilsCollected, SaveRuntime.Current.CurrentZoneLevelInCustomIndex);
        }

        private void KeyCollected()
        {
            collectedKeysQty++;
            if (OnZoneKeyCountChanged != null) OnZoneKeyCountChanged(collectedKeysQty, SaveRuntime.Current.CurrentZoneLevelInCustomIndex);
        }

        private void SaveGame()
        {
            // Pausing or destroying the zone during loading writes nothing.
            if (!LoadingScreen.HasLoaded) return;
            
            SaveManager.Current.SaveWorld();
        }

        public void LoadGame()
        {
            miningTerrains = GetComponentsInChildren<MiningTerrain>();
            // Barrels are found even on inactive children, but obelisks only on active ones.
            barrels = GetComponentsInChildren<Barrel>(true);
            obelisks = GetComponentsInChildren<MiningStructure>();

            UpdateBarrelsAndObelisks();
            
            SaveManager.Current.LoadZone(this);
            // The total must be counted before the collectables, because
            // UpdateNumberOfCollectables returns when the total is zero.
            UpdateNumberOfBlocks();
            UpdateNumberOfCollectables(true);

            foreach (MiningBlock block in SaveManager.Current.SaveZone.miningBlocks)
            {
                block.MiningTerrain.PutMiningBlocksInPosition();
            }
            
            // Buildings are re-enabled after a 0.1 second delay. SetBuildingsActive refuses this
            // when the zone is already complete.
            this.WaitForSeconds(0.1f, () => SetBuildingsActive(true));
        }
        
        public void UpdateNumberOfBlocks()
        {
            // Counts every block, active or not, so this is the zone's total.
            numberOfBlocks = miningTerrains.SelectMany(mt => mt.MiningBlocks).Count();
        }

        public void UpdateBarrelsAndObelisks()
        {
            barrels = GetComponentsInChildren<Barrel>(true);
            obelisks = GetComponentsInChildren<MiningStructure>();
            
            UIMinerHud.Current.UpdateBarrelButtonVisibility();
            
            foreach (var obk in obelisks)
            {
                // Every obelisk receives the current zone's custom index as its popup offset.
                obk.AppearPopupOffset = SaveRuntime.Current.CurrentZoneLevelInCustomIndex;
            }
            
            UIMinerHud.Current.UpdateObeliskButtonVisibility();
        }
        
        public void UpdateNumberOfCollectables(bool force = false)
        {
            if(numberOfBlocks == 0) return;

            // Blocks no longer active count as collected. With 200 blocks and 150 still active,
            // collected is 50.
            float collected = numberOfBlocks - miningTerrains.SelectMany(mt => mt.MiningBlocks).Count(block => block.gameObject.activeInHierarchy);

            // Unless forced, the count only rises, so a smaller recount is ignored.
            if (collected <= numberOfCollectables && !force)
            {
                return;
            }

            numberOfCollectables = (int)collected;

            if (OnPctOfBlocksChanged != null) OnPctOfBlocksChanged(ZoneCompletionBinary);
        }

        public void SetBuildingsActive(bool b)
        {
            // Enabling is refused once the zone is fully mined, but disabling always runs. Null
            // obelisks are skipped.
            if (b && ZoneCompletionBinary >= 1) return;
            
            foreach (Building b2 in buildings)
            {
                b2.gameObject.SetActive(b);
            }
            
            foreach (MiningStructure m in obelisks)
            {
                if (m == null) continue;
                
                m.gameObject.SetActive(b);
            }
        }

        #region Getters / Setters

        public int NumberOfBlocks { get => numberOfBlocks; }
        public int ZoneID { get => id; }
        public Transform Lobby { get => lobby; }

        // The player's spawn point, kept at playerLocalSpawnPoint in the zone
        public Transform SpawnPoint
        {
            get
            {
                // The spawn point is created once, on first read. Later changes to
                // playerLocalSpawnPoint do not move it.
                if (spawnPoint == null)
                {
                    spawnPoint = new GameObject("SpawnPoint").transform;
                    spawnPoint.SetParent(transform, false);
                    spawnPoint.localPosition = playerLocalSpawnPoint;
                }
                return spawnPoint;
            }
        }
        /// <summary>
        /// Returns 0 when there are no blocks, which avoids dividing by zero. For example, 50 of
        /// 200 gives 0.25.
        /// </summary>
        public float ZoneCompletionBinary { get => numberOfBlocks == 0 ? 0f : (float) numberOfCollectables / numberOfBlocks; }
        /// <summary>
        /// Truncates to a whole percent, so 0.255 becomes 25.
        /// </summary>
        public int ZoneCompletion { get => (int) (ZoneCompletionBinary * 100f); }

        #endregion

        #region Static
        /// <summary>
        /// Receives the zone id and the zone name.
        /// </summary>
        public static Action<int,string> OnPlayerEnteredZone;
        /// <summary>
        /// Receives the zone id and the collected block count.
        /// </summary>
        public static Action<int,int> OnPlayerExitedZone;

        // It's a percentage on a scale of 0.0f to 1.0f
        public static Action<float> OnPctOfBlocksChanged;
        
        /// <summary>
        /// Both receive the running count and the current zone's custom index.
        /// </summary>
        public static Action<int,int> OnZoneFossilCountChanged;
        public static Action<int,int> OnZoneKeyCountChanged;
        public static Action OnKeyDropped;
        
        public static Zone Current;
        #endregion
        
        public int id;
        public string zoneName;
        /// <summary>
        /// Raised by mining and set to the true count on a forced recount.
        /// </summary>
        public int numberOfCollectables;
        public Vector3 playerLocalSpawnPoint;

        public Building[] buildings;
        [SerializeField] private Transform lobby;
        private Transform spawnPoint;
        [SerializeField] private GameObject keyPrefab;
        /// <summary>
        /// Whole-percent thresholds from 0 to 100, compared with ZoneCompletion in BlockMined.
        /// </summary>
        [SerializeField] private int[] keyDropPercent;
        
        /// <summary>
        /// Serialized but hidden, so the stored values persist with the scene without being edited
        /// by hand.
        /// </summary>
        [SerializeField, HideInInspector] private int numberOfBlocks;
        [SerializeField, HideInInspector] private MiningTerrain[] miningTerrains;
        [SerializeField, HideInInspector] private Barrel[] barrels;
        [SerializeField, HideInInspector] private MiningStructure[] obelisks;
        /// <summary>
        /// Sums the quantities that blocks report through onActive.
        /// </summary>
        private int activeBlocks;
        private int fossilsCollected;
        private int collectedKeysQty;
        private Gate gate;
    }
}
