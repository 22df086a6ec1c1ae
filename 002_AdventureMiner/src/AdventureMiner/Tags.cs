/*
 * Holds the "Ore" tag name as one shared constant.
 */
namespace AdventureMiner
{
    public static class Tags
    {
        public const string Ore = "Ore";
    }
}
