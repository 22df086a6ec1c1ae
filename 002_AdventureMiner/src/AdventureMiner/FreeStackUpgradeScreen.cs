/*
 * Shows stack upgrade data on a free-upgrade screen by casting it to the stack type and writing
 * its level and maximum capacity.
 */
using TMPro;
using UnityEngine;

namespace AdventureMiner
{
    public class FreeStackUpgradeScreen : FreeUpgradeScreen
    {
        [SerializeField] private TextMeshProUGUI currentLevelText;
        [SerializeField] private TextMeshProUGUI newCapacityText;

        protected override void UpdateInfo(UpgradeData upgradeData)
        {
            StackData sd = (StackData) upgradeData;
            
            currentLevelText.text = $"Stack Level {sd.Level}";
            newCapacityText.text = $"Max Capacity: {sd.Capacity}";
        }
    }
}
