using System;
using Easy.Common;
using UnityEngine;

namespace AdventureMiner
{
    /// <summary>
    /// Delayed destruction and delayed clean-up actions.
    /// </summary>
    public static class Destroyer
    {
        public static void DestroyAfter(GameObject target, float seconds)
        {
            UnityEngine.Object.Destroy(target, seconds);
        }

        public static void DestroyCoroutineAfter(MonoBehaviour owner, Action action, float seconds)
        {
            owner.WaitForSeconds(seconds, action);
        }
    }
}
