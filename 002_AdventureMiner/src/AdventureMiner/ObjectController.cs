using UnityEngine;

namespace AdventureMiner
{
    /// <summary>
    /// Reaches the player's object and the animated mining model without a reference.
    /// </summary>
    public class ObjectController : MonoBehaviour
    {
        public static ObjectController Instance { get; private set; }

        public GameObject PlayerObj;
        public Transform Mining;

        private void Awake()
        {
            Instance = this;
        }
    }
}
