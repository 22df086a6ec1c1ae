namespace AdventureMiner
{
    /// <summary>
    /// Seasonal specials that scale the boosts.
    /// </summary>
    public class SpecialsManager
    {
        public static SpecialsManager Instance { get; } = new SpecialsManager();

        /// <summary>
        /// Multiplier of the pumpkin special on mining power; 1 while no special runs.
        /// </summary>
        public float PumpkinPower()
        {
            return 1f;
        }
    }
}
