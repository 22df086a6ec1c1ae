/*
 * Shows pickaxe upgrade data on a free-upgrade screen by casting it to the pickaxe level type and
 * writing its level and base attack to the two labels.
 */
using UnityEngine;
using TMPro;

namespace AdventureMiner
{
    public class FreePickaxeUpgradeScreen : FreeUpgradeScreen
    {
        [SerializeField] private TextMeshProUGUI currentLevelText;
        [SerializeField] private TextMeshProUGUI attackPlusText;

        protected override void UpdateInfo(UpgradeData upgradeData)
        {
            PickaxeLevelData pld = (PickaxeLevelData) upgradeData;
            
            currentLevelText.text = $"Pickaxe Level {pld.Level}";
            attackPlusText.text = $"Mining Strength: {pld.BaseAttack}";
        }
    }
}
