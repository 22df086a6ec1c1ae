namespace AdventureMiner
{
    /// <summary>
    /// The miner's running state that buildings read.
    /// </summary>
    public static class MinerData
    {
        /// <summary>
        /// 1 once the mystery boost has been given.
        /// </summary>
        public static int isBoosted;

        /// <summary>
        /// Whether money shows as a trail of coins instead of the money effect.
        /// </summary>
        public static bool useClassicMoneyTrail;
    }
}
