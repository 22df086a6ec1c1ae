using System;

namespace AdventureMiner
{
    /// <summary>
    /// The boost effects' events.
    /// </summary>
    public static class SpecialEffects
    {
        /// <summary>
        /// The same event as MiningBoost.OnBoostChanged.
        /// </summary>
        public static Action<bool, SpecialEffectType> OnBoostChanged
        {
            get => MiningBoost.OnBoostChanged;
            set => MiningBoost.OnBoostChanged = value;
        }
    }
}
