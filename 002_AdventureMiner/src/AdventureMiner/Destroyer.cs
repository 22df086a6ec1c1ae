/*
 * Runs an action once a delay has passed, through a coroutine started on the owner.
 */
using System;
using Easy.Common;
using UnityEngine;

namespace AdventureMiner
{
    /// <summary>
    /// Delayed clean-up actions.
    /// </summary>
    public static class Destroyer
    {
        public static void DestroyCoroutineAfter(MonoBehaviour owner, Action action, float seconds)
        {
            owner.WaitForSeconds(seconds, action);
        }
    }
}
