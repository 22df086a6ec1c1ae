/*
 * Stores, as a project asset created from the Create menu, four table references plus strings
 * naming a data sheet address, its tables and their fields; it holds no logic.
 */
using UnityEngine;

namespace AdventureMiner
{
	[CreateAssetMenu]
	public class DataHolder : ScriptableObject
	{
		public OreTable oreTable;
		
		public PickaxeTable pickaxeTable;
		
		public IdleMinerTable idleMinerTable;
		
		public StackCapacityTable stackCapacityTable;

		/// <summary>
		/// Space only adds a gap in the inspector before the string fields.
		/// </summary>
		[Space]
		public string dataSheetAddress;
		
		public string oreTableName;
		
		public string pickaxeTableName;
		
		public string idleMinerTableName;
		
		public string stackTableName;

		public string blockHpField;
		
		public string oreWorthField;
		
		public string levelField;
		
		public string priceField;
		
		public string damageField;
		
		public string miningOreField;
		
		public string maxCapacityField;
		
		public string timeToFillUpField;
		
		public string stackCapacityField;
	}
}
