/*
 * Builds a PlayerPrefs key for each alien: the name "Zorb" gives "ALIEN_Zorb".
 */
namespace AdventureMiner
{
    public static class PrefsUtil
    {
        public static string GetAlienNamePrefKey(string name)
        {
            return "ALIEN_" + name;
        }
    }
}
