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

        // The magnet boost's start and the buffs' end, as the Miner tells them
        public static Action<int> OnMagnetBuffStarted { get => Miner.OnMagnetBoostStarted; set => Miner.OnMagnetBoostStarted = value; }
        public static Action<SpecialEffectType> OnMagnetBuffEnded { get => Miner.OnBuffEnded; set => Miner.OnBuffEnded = value; }
    }
}
