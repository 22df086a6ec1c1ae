/*
 * Shows a generator's upgrade data on a free-upgrade screen by casting it to the generator level
 * type and writing its stage and mine-rate label.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace AdventureMiner
{
    public class FreeGeneratorUpgradeScreen : FreeUpgradeScreen
    {
        [SerializeField] private TextMeshProUGUI currentLevelText;
        [SerializeField] private TextMeshProUGUI mineRateText;
        [SerializeField] private Image oreImage;

        protected override void UpdateInfo(UpgradeData upgradeData)
        {
            // This is a direct cast, so any other upgrade data type throws an
            // InvalidCastException.
            MineratorLevelData mld = (MineratorLevelData) upgradeData;
            
            currentLevelText.text = "Reactor Stage " + mld.Level;
            mineRateText.text = $"{mld.MineRate.DurationLabel()} :";
        }
    }
}
