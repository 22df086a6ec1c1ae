using Easy.Common;
using UnityEngine;

namespace AdventureMiner
{
    /// <summary>
    /// The main camera's shaker.
    /// </summary>
    public class MainCameraManager : MonoBehaviour
    {
        public static MainCameraManager Instance { get; private set; }

        public ScreenShaker mainCameraShake;

        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Shakes the camera a moment later; a heavy shake twice.
        /// </summary>
        public void ShakeTypeDelayed(CameraShakeType type)
        {
            this.WaitForSeconds(0.1f, mainCameraShake.Shake);
            if (type == CameraShakeType.heavy)
                this.WaitForSeconds(0.3f, mainCameraShake.Shake);
        }
    }
}
