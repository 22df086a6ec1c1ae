namespace AdventureMiner
{
    /// <summary>
    /// Names the game shares: tags, pooled prefabs and tutorial keys.
    /// </summary>
    public static class AppConfig
    {
        public const string PLAYER_TAG = "Player";
        public const string COLLECTABLE_ORE = "CollectableOre";
        public const string POOLING_HOLDER = "PoolingHolder";
        public const string TUT_FOSSIL = "tut_fossil";
        public const string TUT_FACILITY = "tut_facility";
    }
}
