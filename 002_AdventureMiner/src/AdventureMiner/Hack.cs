/*
 * Lists cheat actions with explicit numbers, so each member keeps its value even if members are
 * reordered.
 */
using UnityEngine;

namespace AdventureMiner
{
    public enum Hack
    { 
        MoreLives = 0,
        
        MoreCurrency = 1,
        
        SkipLevel = 2,
        
        Win = 3,
        
        Lose = 4,
        
        StartTutorial = 5,

        SpawnInfiniteKeys = 6,

        SensitivityUp = 7,

        TimeScale = 8,

        Multiplier = 9,
    }
}
