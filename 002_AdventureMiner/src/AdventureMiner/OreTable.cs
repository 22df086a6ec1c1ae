using RotaryHeart.Lib.SerializableDictionary;
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AdventureMiner
{
    [CreateAssetMenu(menuName = "GameData/Tables/OreTable", fileName = "OreTable", order = 1)]
    public class OreTable : ScriptableObject
    {
        public SerializableDictionaryBase<string, OreDefinition> definitionsDictionary;

        /// <summary>
        /// Prefabs of the blocks of this table, by the index a terrain's save file keeps.
        /// </summary>
        public List<MiningBlock> miningBlocks;

        private static readonly List<OreTable> loaded = new List<OreTable>();
        private static readonly Dictionary<OreTable, Dictionary<string, OreTable>> views = new Dictionary<OreTable, Dictionary<string, OreTable>>();

        [NonSerialized] private string selectedOre;

        /// <summary>
        /// Every ore of the loaded tables; a later table wins for an ore name they share.
        /// </summary>
        public static IEnumerable<KeyValuePair<string, OreDefinition>> LoadedOres =>
            loaded.SelectMany(t => t.definitionsDictionary).GroupBy(ore => ore.Key).Select(same => same.Last());

        private OreDefinition Selected => definitionsDictionary[selectedOre ?? definitionsDictionary.Keys.First()];

        public int OreValue => Selected.blockOreWorth;
        public double BlockHitsToBeMined => Selected.blockHp;
        public int HitsToBeMined => Math.Max(1, (int)Math.Ceiling(Selected.blockHp));
        public int MaximumNumberOfOres => Selected.blockOreWorth;
        public Material TopMaterial => Selected.oreMaterial;
        public Material BlockMaterial => Selected.blockMaterial;

        private void OnEnable()
        {
            loaded.Add(this);
        }

        /// <summary>
        /// The table of the named ore with that ore selected, or null for an ore no table has.
        /// </summary>
        public static OreTable GetOreTable(string name)
        {
            OreTable source = loaded.LastOrDefault(t => name != null && t.definitionsDictionary.ContainsKey(name));
            if (source == null)
                return null;
            if (!views.TryGetValue(source, out var byOre))
                views[source] = byOre = new Dictionary<string, OreTable>();
            if (!byOre.TryGetValue(name, out OreTable view))
            {
                view = CreateInstance<OreTable>();
                view.name = source.name;
                view.definitionsDictionary = source.definitionsDictionary;
                view.miningBlocks = source.miningBlocks;
                view.selectedOre = name;
                byOre[name] = view;
            }
            return view;
        }

        public void SetAsOre(string name)
        {
            selectedOre = name;
        }

        /// <summary>
        /// The ore on top shrinks and sinks as the block is mined.
        /// </summary>
        public float GetTopObjectScale(float state) => 1f - state;

        public float GetTopObjHeightBasedOnState(float state) => 0.5f * (1f - state);

        public Mesh GetMeshBasedOnState(float state) => Selected.orePrefab?.GetComponentInChildren<MeshFilter>()?.sharedMesh;

        public Material GetMaterialBasedOnState(float state) => Selected.oreMaterial;

        /// <summary>
        /// An opened block shows its inside.
        /// </summary>
        public Material GetBlockMaterialBasedOnState(float state) => state > 0f ? Selected.rockInsideMaterial : Selected.blockMaterial;

        public void SetData(string ore, double blockHp, int blockOreWorth, double price)
        {
            OreDefinition oreDef = definitionsDictionary[ore];
            oreDef.blockHp = blockHp;
            oreDef.blockOreWorth = blockOreWorth;
            oreDef.price = price;
        }
    }
}
