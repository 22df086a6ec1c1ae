namespace AdventureMiner
{
    /// <summary>
    /// Running totals of the game.
    /// </summary>
    public class Stats
    {
        public static double DamageDealt;
    }
}
