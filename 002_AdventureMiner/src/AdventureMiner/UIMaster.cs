using UnityEngine;

namespace AdventureMiner
{
    /// <summary>
    /// The game's UI panels that scripts reach without a reference.
    /// </summary>
    public class UIMaster : MonoBehaviour
    {
        public static UIMaster Instance { get; private set; }

        public SelectionPanel BoostSelectionPanel = new SelectionPanel();

        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// A panel of options, one of which may be selected.
        /// </summary>
        [System.Serializable]
        public class SelectionPanel
        {
            public GameObject CurrentSelected;
        }
    }
}
