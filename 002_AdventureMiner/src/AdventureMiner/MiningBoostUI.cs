/*
 * Mirrors mining boost state on the HUD: PlayerEvents sends the boost fill, which is written
 * straight to the bar image, and SpecialEffects reports whether a boost is active, which toggles
 * the active indicator while the effect type is ignored.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AdventureMiner
{
    public class MiningBoostUI : MonoBehaviour
    {
        [SerializeField] private Image fillBar = null;
        [SerializeField] private GameObject boostActiveObj = null;

        private void Awake()
        {
            PlayerEvents.OnMiningBoostFillChange += FillChange;

            SpecialEffects.OnBoostChanged += BoostChanged;
        }

        private void OnDestroy()
        {
            PlayerEvents.OnMiningBoostFillChange -= FillChange;

            SpecialEffects.OnBoostChanged -= BoostChanged;
        }

        private void FillChange(float fill)
        {
            // Unity clamps Image.fillAmount to 0 to 1, so out-of-range fills show as empty or
            // full.
            fillBar.fillAmount = fill;
        }

        private void BoostChanged(bool isActive, SpecialEffectType boostPowers)
        {
            boostActiveObj.SetActive(isActive);
        }
    }
}
