using System;
using System.Collections.Generic;
using UnityEngine;

namespace AdventureMiner
{
    /// <summary>
    /// The timed bonuses the miner has on, and how many seconds each still lasts.
    /// </summary>
    public static class EquippedBonusesManager
    {
        /// <summary>
        /// The same event as MiningBoost.OnBoostChanged.
        /// </summary>
        public static Action<bool, SpecialEffectType> OnBoostChanged
        {
            get => MiningBoost.OnBoostChanged;
            set => MiningBoost.OnBoostChanged = value;
        }

        private static readonly Dictionary<SpecialEffectType, float> endTimes = new Dictionary<SpecialEffectType, float>();

        public static void Equip(SpecialEffectType effect, int seconds)
        {
            endTimes[effect] = Time.time + seconds;
        }

        public static int ActualValueFor(SpecialEffectType effect)
        {
            return endTimes.TryGetValue(effect, out float end) ? Mathf.Max(0, Mathf.CeilToInt(end - Time.time)) : 0;
        }
    }
}
