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
    }
}
