using System;
using System.Collections;
using UnityEngine;

namespace AdventureMiner
{
    public partial class SpecialPickaxe
    {
        /// <summary>
        /// Comes down onto the spot, at its height above it, in a second of real time.
        /// </summary>
        private IEnumerator MoveToSpot(Vector3 destination, Action onArrived)
        {
            Vector3 from = transform.position, to = destination + Vector3.up * height;
            for (float t = 0f; t < 1f; t += Time.unscaledDeltaTime)
            {
                transform.position = Vector3.Lerp(from, to, t);
                yield return null;
            }
            transform.position = to;
            onArrived();
            EventManager.OnPickaxeAppearComplete?.Invoke();
        }
    }
}
