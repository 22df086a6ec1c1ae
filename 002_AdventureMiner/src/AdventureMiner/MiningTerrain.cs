using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

namespace AdventureMiner
{
	[DefaultExecutionOrder(-100)]
	public class MiningTerrain : MonoBehaviour
	{
		public Action<int> OnStartingActiveBlocksDefined;
		
		// Store a self reference to this class
		public static Action<MiningTerrain> OnMiningTerrainCreated;
		public static Action<MiningTerrain> OnMiningTerrainDestroyed;
		
		// This mining terrain image showcase all the existent blocks in this mining terrain
		[SerializeField] private OreTable oreTable;
		[SerializeField] private SpriteRenderer diagram;
		[SerializeField] private List<RowToSavingText> savingTexts;
		
		// Amount of blocks in this terrain also determines how many blocks an upgrade needs for next iteration
		[SerializeField] private int numberOfBlocks;
		public int NumberOfBlocks { get { return numberOfBlocks;}}
		
		// Store all blocks in this mining terrain
		[SerializeField] private List<MiningBlock> blocks;
		public List<MiningBlock> Blocks { get { return blocks;} }

		// The blocks still standing
		public IEnumerable<MiningBlock> MiningBlocks => blocks.FindAll(block => block != null && !block.IsBroken);

		public MiningBlockData Data => new MiningBlockData { container = blocksContainer };

		public MiningBlockSettings MiningBlockSettings => FindObjectOfType<MiningBlockSettings>();
		
		// Parent blocks transform
		[SerializeField] private Transform blocksContainer;

		// Force old file system method
		[SerializeField] private bool forceOldSavingSystem;
		
		// Must know borders, also this values should be updated with every upgrade
		private float northLimit;
		private float eastLimit;
		private float southLimit;
		private float westLimit;
		
		// This list defines the diagram - This list should be sort smallest y to biggest y
		private List<Color32> reference;
		
		// Store all blocks states by their z position
		private Dictionary<float, List<BlockState>> statesByZ;
		
		// Store a list of Z positions that represents the blocks already visible
		private List<float> visibleRows;

		private Dictionary<MiningBlock, BlockState> blockToState;
		
		private void Awake()
		{
			if (forceOldSavingSystem)
				FileManager.VersionName = "";
			
			OnMiningTerrainCreated?.Invoke(this);
			MiningBlockSettings.OnCreatedNewBlocks += GetNewBlocks;
			MiningBlockSettings.OnRemovedOldBlocks += RemoveBlocks;
			Miner.OnMinerWalk += MinerWalk;
			blocks = new List<MiningBlock>();
			// Cache a bunch of stuff
			statesByZ = new Dictionary<float, List<BlockState>>();
			visibleRows = new List<float>();
			blockToState = new Dictionary<MiningBlock, BlockState>();
			reference = GetReferences(diagram.sprite, diagram.sprite.texture.GetPixels32());
			
			// Set all blocks states, mark all states inactive and deactivate blocks
			foreach (RowToSavingText row in savingTexts)
			{
				foreach (BlockState state in row.blockStates)
				{
					// Create a new dictionary slot for each different z position present in the diagram
					if (!statesByZ.ContainsKey(state.worldPosition.z))
						statesByZ[state.worldPosition.z] = new List<BlockState>();
					
					statesByZ[state.worldPosition.z].Add(state);
					blockToState[state.blockObj] = state;
					state.state = 0f;
					// Deactivate block a start
					DeactivateBlock(state);
				}
			}
		}

		private void Start()
		{
			if(forceOldSavingSystem)
				FileManager.VersionName = "";
			
			(Vector2 north, Vector2 east, Vector2 south, Vector2 west) = (new Vector2(1, 1), new Vector2(1, -1), new Vector2(-1, -1), new Vector2(-1, 1));
			(TopUpgradeManager.NorthTopSpace, TopUpgradeManager.EastTopSpace, TopUpgradeManager.SouthTopSpace, TopUpgradeManager.WestTopSpace) = (north, east, south, west);
			
			OreHunter.onStorageLimitReachedEvent.AddListener(SaveTXT);
			
			MiningStructure.ObeliskISQuantity = 0;

			if(FileManager.TXTExists("SaveMiningTerrain"))
				LoadMiningTerrain();
			else
				SaveBlocks();
			
			// This lines defines the first rows to show, so we only activated the ones defined in the diagram
			if (statesByZ.ContainsKey((int)northLimit - 1))
			{
				var topList = statesByZ[(int)northLimit - 1];
				topList.ForEach(delegate(BlockState state)
				{
					if(state.state == 1f)
						state.blockObj.SetState(1f);
					
					state.blockObj.onDestroyedEvent.AddListener(delegate { BlockHit(state.blockObj); });
				});
			}
			if (statesByZ.ContainsKey((int)southLimit))
			{
				var bottomList = statesByZ[(int)southLimit];
				bottomList.ForEach(delegate(BlockState state)
				{
					if(state.state == 1f)
						state.blockObj.SetState(1f);
					
					state.blockObj.onDestroyedEvent.AddListener(delegate { BlockHit(state.blockObj); });
				});
			}
			
			OnStartingActiveBlocksDefined?.Invoke(NumberOfBlocks);
			// Remove the unused variables; the rows stay for when the miner walks
			visibleRows.Clear();
			reference.Clear();
		}

		private void OnDisable()
		{
		}

		private void OnDestroy()
		{
			SaveTXT();
			OreHunter.onStorageLimitReachedEvent.RemoveListener(SaveTXT);
			MiningBlockSettings.OnCreatedNewBlocks -= GetNewBlocks;
			MiningBlockSettings.OnRemovedOldBlocks -= RemoveBlocks;
			Miner.OnMinerWalk -= MinerWalk;
		}

		private void OnApplicationPause(bool pause)
		{
			if (pause)
				SaveTXT();
		}

		/// <summary>
		/// Keep track of the position of the miner, every time he move we need to check if we need to create a new row
		/// </summary>
		/// <param name="north"> View North bounds </param>
		/// <param name="south"> View South bounds </param>
		private void MinerWalk(float north, float south)
		{
			// If the state opposite value is active is time to spawn a new line
			if (statesByZ.ContainsKey(north - 1))
			{
				var topList = statesByZ[north - 1];
				topList.ForEach(delegate(BlockState state)
				{
					if(state.state == 1f)
						state.blockObj.SetState(1f);
					
					state.blockObj.onDestroyedEvent.AddListener(delegate { BlockHit(state.blockObj); });
				});
			}
			
			if (statesByZ.ContainsKey(south))
			{
				var bottomList = statesByZ[south];
				bottomList.ForEach(delegate(BlockState state)
				{
					if(state.state == 1f)
						state.blockObj.SetState(1f);
					
					state.blockObj.onDestroyedEvent.AddListener(delegate { BlockHit(state.blockObj); });
				});
			}
		}

		/// <summary>
		/// Deactivate a mining terrain block
		/// </summary>
		/// <param name="state"> The block state </param>
		private void DeactivateBlock(BlockState state)
		{
			state.blockObj.SetState(0f);
		}
		
		/// <summary>
		/// Update to keep trak of ore limit, if we reach the ore limit to deactivate rows or spawn them
		/// </summary>
		/// <param name="block"> Needs the block scrap so we can get it's position </param>
		private void BlockHit(MiningBlock block)
		{
			BlockState state = blockToState[block];
			if (state.worldPosition.z >= northLimit)
			{
				state.blockObj.SetState(0f);
			}
			else if (state.worldPosition.z <= southLimit)
			{
				state.blockObj.SetState(0f);
			}
		}

		/// <summary>
		/// Get color by color from a sprite
		/// </summary>
		/// <param name="sprite"></param>
		/// <param name="colors"></param>
		/// <returns></returns>
		private List<Color32> GetReferences(Sprite sprite, Color32[] colors)
		{
			var references = new List<Color32>();
			for (int i = 0; i < sprite.rect.width; i++)
			for (int j = (int) sprite.rect.height - 1; j >= 0; j--)
			{
				Color32 color = colors[j * (int) sprite.rect.width + i];
				
				if (color.a == 0)
					continue;
				
				references.Add(color);
				
				if (!visibleRows.Contains(i + transform.position.x + northLimit))
					visibleRows.Add(i + transform.position.x + northLimit);
			}

			return references;
		}

		/// <summary>
		/// Get new blocks not already placed in this grid
		/// </summary>
		/// <param name="newBlocks"> All new blocks </param>
		private void GetNewBlocks(List<MiningBlock> newBlocks)
		{
			newBlocks.ForEach(delegate(MiningBlock block)
			{
				if (!blocks.Contains(block))
				{
					blocks.Add(block);
					block.transform.parent = blocksContainer;
				}
			});
			numberOfBlocks = Blocks.Count;
		}
		
		/// <summary>
		/// Remove blocks placed in this grid
		/// </summary>
		/// <param name="blocksToRemove"> Blocks to remove </param>
		private void RemoveBlocks(List<MiningBlock> blocksToRemove)
		{
			blocksToRemove.ForEach(delegate(MiningBlock block)
			{
				if (blocks.Contains(block))
					blocks.Remove(block);
			});

			numberOfBlocks = Blocks.Count;
		}

		/// <summary>
		/// Save all blocks to txt with a proper sintax
		/// </summary>
		private void SaveBlocks()
		{
			if (blocks == null)
				return;
			
			for (int i = 0; i < blocks.Count; i++)
				blocks[i].name = blocks[i].name.Split('|')[0] + "|" + i;

			FileManager.WriteFile("SaveMiningTerrain", this);	
		}

		/// <summary>
		/// Write a value to a save file
		/// </summary>
		/// <param name="name"> File name </param>
		/// <param name="value"> Value to write </param>
		private void WriteFile(string name, string value)
		{
			FileManager.WriteFile(name, value);
		}
		
		public void LoadMiningTerrain()
		{
			if (FileManager.VersionName != "v2")
			{
				forceOldSavingSystem = true;
				FileManager.VersionName = "";
				Debug.LogWarning("Save file system version untracked, forcing old saving system.");
			}

			// The saved blocks take the place of the ones the scene starts with
			Blocks.ForEach(block => Destroy(block.gameObject));
			Blocks.Clear();

			string mineBlocks = FileManager.LoadFile("SaveMiningTerrain", true);

			string[] stringBlocks = mineBlocks.Split('|');

			for (int i = 0; i < stringBlocks.Length; i++)
			{
				int length = stringBlocks[i].Length;

				if (length <= 0)
					return;

				int index = int.Parse(stringBlocks[i]);

				MiningBlock newBlock = Instantiate(oreTable.miningBlocks[index], blocksContainer);
                newBlock.name = stringBlocks[i + 1];
				newBlock.transform.position = FileManager.ReadPosition(stringBlocks, i + 2);
					
				Blocks.Add(newBlock);

				i += 4;
			}
		}

		/// <summary>
		/// Updates the total number of blocks for the mine with the Height and Breadth
		/// </summary>
		public void UpdateNumberOfBlocks()
		{
			var heightDif = Math.Abs(northLimit - southLimit);
			var breadthDif = Math.Abs(eastLimit - westLimit);

			numberOfBlocks = (int) (heightDif * breadthDif);
		}

		// Editor undo record; nothing to record outside the editor
		public void RecordObjectBeforeChange(string undoName, string method, string group)
		{
		}

		// Puts each block of the rows back where its row keeps it
		public void PutMiningBlocksInPosition()
		{
			foreach (RowToSavingText row in savingTexts)
				foreach (BlockState state in row.blockStates)
					if (state.blockObj != null)
						state.blockObj.transform.position = state.worldPosition;
		}

		public void SaveTXT()
		{
			if (forceOldSavingSystem)
			{
				FileManager.WriteFile("SaveMiningTerrain", this);
				return;
			}
			
			SaveBlocks();
#if UNITY_EDITOR
			savingTexts?.Clear();
			foreach (Transform child in blocksContainer.GetComponentsInChildren<Transform>())
			{
				if (child == blocksContainer || child.GetComponent<MiningBlock>() == null)
					continue;

				GameObject childObj = child.gameObject;
				BlockState childState = new BlockState();
				
				childState.worldPosition = childObj.transform.position;
				childState.oreType = childObj.GetComponent<MiningBlock>().mineBlockData.name;

                childState.state = childObj.activeSelf ? 1f : 0f;

				bool foundZ = false;
				foreach (var row in savingTexts)
				{
					if(row.worldPosition != childObj.transform.position.z)
						continue;
					 
					foundZ = true; 
					row.blockStates.Add(childState);
					break;
				}

				if (foundZ) continue;

				RowToSavingText newRow = new RowToSavingText(childObj.transform.position.z);
				newRow.blockStates.Add(childState);
				savingTexts.Add(newRow);
			}

			UnityEditor.EditorUtility.SetDirty(gameObject);
			UnityEditor.AssetDatabase.SaveAssets();
#endif
		}

		public static int SortBlocks(MiningBlock a, MiningBlock b)
		{
			return -a.transform.position.z.CompareTo(b.transform.position.z);
		}
	}

	[Serializable]
	public partial class RowToSavingText
	{
		public float worldPosition;
		public List<BlockState> blockStates;

		public RowToSavingText(float worldPosition)
		{
			this.worldPosition = worldPosition;
			blockStates = new List<BlockState>();
		}
	}

	[Serializable]
	public class BlockState
	{
		public int gridPositionX;
		public int gridPositionY;
		public Vector3 worldPosition;
		public string oreType;
		public float state;

		public MiningBlock blockObj;

		public override string ToString()
		{
			return $"{worldPosition}, {oreType}, {state}";
		}
	}
}
