// Stand-in for Cinemachine, which no registry serves: virtual cameras, the perlin noise component and
// the confiner hold the values the scripts set; nothing is rendered.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineComponentBase : MonoBehaviour { }

    public class CinemachineVirtualCamera : MonoBehaviour
    {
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
