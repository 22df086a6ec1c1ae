using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine;

namespace AdventureMiner
{
    public class MiningBlockSettings : MonoBehaviour
    {
        private static MiningBlockSettings instance;
        [SerializeField] private Transform blocksParent;
        [SerializeField] private List<MiningTerrain> miningTerrains;
        [SerializeField] private List<MiningBlock> miningblocks;
        [SerializeField] private MiningBlock[] blocksPrefabs;
        
        [SerializeField] private TMP_Dropdown targetBlockDropdown;
        [SerializeField] private TMP_Dropdown newBlockDropdown;
        [SerializeField] private TextMeshProUGUI blockChangedText;
        
        [SerializeField] private Texture2D topTex;
        [SerializeField] private string topTexProperty;
        [SerializeField] private MiningBlock targetBlock;
        [SerializeField] private MiningBlock newBlock;

        public List<MiningBlock> MiningBlocks => miningblocks;
        public MiningBlock TargetBlock => targetBlock;
        public MiningBlock NewBlock => newBlock;
        
        public static Action<List<MiningBlock>> OnCreatedNewBlocks;
        public static Action<List<MiningBlock>> OnRemovedOldBlocks;
        
        private int numberOfBlocks;

        private bool SingletonAwake()
        {
            if (instance != null && instance != this)
            {
                Debug.Log("Found a " + GetType().Name + " existent");
                Destroy(gameObject);
                return false;
            }
            else
            {
                instance = this;
            }               
            
            return true;
        }
        
        private void Awake()
        {
            if (!SingletonAwake())
            {
                return;
            }
            
            GetBlocksReference();
            blockChangedText.gameObject.SetActive(false);
        }
        
        private void Start()
        {
            MiningTerrain.OnMiningTerrainCreated += GetMiningTerrains;
            MiningTerrain.OnMiningTerrainDestroyed += RemoveMiningTerrain;

            newBlockDropdown.AddOptions(blocksPrefabs.Select(x=>x.name).ToList());
            
            miningTerrains = FindObjectsOfType<MiningTerrain>().ToList();

            foreach (MiningTerrain miningTerrain in miningTerrains)
            {
                miningblocks.AddRange(miningTerrain.MiningBlocks);
            }
            // The terrains' blocks can be chosen too
            targetBlockDropdown.AddOptions(miningblocks.Select(x=>x.gameObject.name).ToList());
        }
        
        private void OnDestroy()
        {
            MiningTerrain.OnMiningTerrainCreated -= GetMiningTerrains;
            MiningTerrain.OnMiningTerrainDestroyed -= RemoveMiningTerrain;
        }
        
        #region Changing Methods
        
        private void GetMiningTerrains(MiningTerrain miningTerrain)
        {
            miningTerrains.Add(miningTerrain);
        }
        
        private void RemoveMiningTerrain(MiningTerrain miningTerrain)
        {
            miningTerrains.Remove(miningTerrain);
        }

        public void HandleTargetBlockDropdownChange()
        {
            targetBlock = miningblocks[targetBlockDropdown.value];
        }

        public void HandleNewBlockDropdownChange()
        {
            newBlock = blocksPrefabs[newBlockDropdown.value];
        }

        public void ChangeBlocks()
        {
            if (newBlock == null || targetBlock == null)
            {
                blockChangedText.gameObject.SetActive(true);
                blockChangedText.text = "There is no block selected to be changed!";
                return;
            }

            if (targetBlock == newBlock)
            {
                blockChangedText.gameObject.SetActive(true);
                blockChangedText.text = "Both blocks are the same!";
                return;
            }

            foreach (MiningTerrain miningTerrain in miningTerrains)
            {
                miningTerrain.RecordObjectBeforeChange("Before update mining blocks reference", "ReplaceMiningBlockReferences", "Apply Transformations");
                
                ReplaceBlocksReferences(miningTerrain.MiningBlockSettings);
            }

            GetBlocksReference();
            OnRemovedOldBlocks?.Invoke(new List<MiningBlock> { targetBlock });
            if(targetBlock != null) DestroyImmediate(targetBlock.gameObject);
        }

        #endregion
        
        #region Instantiating Methods

        public void ReplaceBlocksReferences(MiningBlockSettings miningBlockSettings)
        {
            int index = miningBlockSettings.MiningBlocks.FindIndex(block => block == targetBlock);
            
            if(index == -1) return;
            
            MiningBlock newMiningBlock = Instantiate(newBlock);

            miningBlockSettings.MiningBlocks[index] = newMiningBlock;

            newMiningBlock.BlockMesh.MaterialBlockSettings = miningBlockSettings;
            newMiningBlock.BlockMesh.Material.SetTexture(topTexProperty, topTex);

            MiningBlockData mbd = newMiningBlock.MiningTerrain.Data;
            newMiningBlock.OnCreateBlockObject(mbd, miningBlockSettings, newMiningBlock.transform.localPosition);
        }

        #endregion
        
        #region Getting Blocks References Methods

        public void GetBlocksReference()
        {
            OnCreatedNewBlocks?.Invoke(miningblocks);
        }

        #endregion
        
        # region MENU_ITEM
#if UNITY_EDITOR
        [MenuItem("Tools/Blocks/Open Blocks Settings", false, 51)]
#endif
        public static void OpenMiningBlocksSettings()
        {
#if UNITY_EDITOR
            var all = Resources.FindObjectsOfTypeAll<MonoScript>();

            foreach (var thisScript in all)
            {
                if (thisScript.GetClass() == typeof(MiningBlockSettings) && instance != null)
                {
                    Selection.activeGameObject = instance.gameObject;
                }
            }
#endif
        }
        
#if UNITY_EDITOR
        [MenuItem("Tools/Blocks/Toggle Textures On Blocks", false, 51)]
#endif
        public static void ToggleBlocksTopTexture()
        {
#if UNITY_EDITOR
            var all = Resources.FindObjectsOfTypeAll<MonoScript>();

            foreach (var thisScript in all)
            {
                if (thisScript.GetClass() != typeof(MiningBlockSettings)) continue;
                            
                MiningBlockSettings blockSettings = instance;

                if (blockSettings == null || blockSettings.TargetBlock == null) continue;

                foreach (MiningBlock block in blockSettings.MiningBlocks)
                {
                    block.BlockMesh.Material.SetTexture(blockSettings.topTexProperty, blockSettings.TargetBlock.BlockMesh.Material.GetTexture(blockSettings.topTexProperty) == blockSettings.topTex ? default : blockSettings.topTex);
                }
            }
#endif
        }
        #endregion
    }
}
