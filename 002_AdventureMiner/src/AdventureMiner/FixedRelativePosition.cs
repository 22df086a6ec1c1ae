using UnityEngine;

namespace AdventureMiner
{
    public class FixedRelativePosition : MonoBehaviour
    {
        // Fixed offset distance maintained between this transform and its parent.
        public Vector3 fixedDistance;

        // Runs after all Update methods during the frame; keeps child at its configured offset.
        private void LateUpdate()
        {
            Transform transformCache = transform;
            Transform transformCacheParent = transformCache.parent;

            // Reapply the local offset relative to the parent to avoid external movement drift.
            transformCache.position = transformCacheParent.position + fixedDistance;
        }
    }
}
