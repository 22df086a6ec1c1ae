using UnityEngine;

namespace AdventureMiner
{
    /// <summary>
    /// The loading screen is the ScreenLoader; loading is over once none shows.
    /// </summary>
    public static class LoadingScreen
    {
        public static bool HasLoaded => Object.FindObjectOfType<ScreenLoader>() == null;
    }
}
