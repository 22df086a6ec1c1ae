using RotaryHeart.Lib.SerializableDictionary;
using UnityEngine;

namespace AdventureMiner
{
    [CreateAssetMenu(menuName = "GameData/Tables/OreTable", fileName = "OreTable", order = 1)]
    public class OreTable : ScriptableObject
    {
        public SerializableDictionaryBase<string, OreDefinition> definitionsDictionary;

        public void SetData(string ore, double blockHp, int blockOreWorth, double price)
        {
            OreDefinition oreDef = definitionsDictionary[ore];
            oreDef.blockMaxHpInitialValue = blockHp;
            oreDef.ExchangeValueInitialValue = blockOreWorth;
            oreDef.exchangePrice = price;
        }
    }
}
