// Stand-in for Cinemachine, which no registry serves: virtual cameras, the perlin noise component and
// the confiner hold the values the scripts set; nothing is rendered.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineComponentBase : MonoBehaviour { }

    public struct LensSettings
    {
        public float FieldOfView;
    }

    /// <summary>The live camera is the one of highest priority; the lens holds its field of view.</summary>
    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public int Priority = 10;
        public LensSettings m_Lens = new LensSettings { FieldOfView = 60f };

        /// <summary>Pipeline components sit on the camera's own object here.</summary>
        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase => GetComponent<T>();
    }

    public class CinemachineBasicMultiChannelPerlin : CinemachineComponentBase
    {
        public float m_AmplitudeGain;
        public float m_FrequencyGain;
    }

    public class CinemachineConfiner : MonoBehaviour
    {
        public Collider m_BoundingVolume;
    }
}
