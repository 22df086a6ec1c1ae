using System;
using System.Collections.Generic;

namespace AdventureMiner
{
    /// <summary>
    /// Kinds of object that stand in the miner's path.
    /// </summary>
    public static class PathManager
    {
        public static readonly List<Type> ObstacleList = new List<Type>();
    }
}
