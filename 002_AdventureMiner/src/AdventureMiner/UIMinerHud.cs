using UnityEngine;

namespace AdventureMiner
{
    /// <summary>
    /// The HUD buttons that lead to the zone's barrels and obelisks, shown while there are some.
    /// </summary>
    public class UIMinerHud : MonoBehaviour
    {
        public static UIMinerHud Current { get; private set; }

        [SerializeField] private GameObject barrelButton;
        [SerializeField] private GameObject obeliskButton;

        private void Awake()
        {
            Current = this;
        }

        public void UpdateBarrelButtonVisibility()
        {
            barrelButton.SetActive(FindObjectsOfType<Barrel>().Length > 0);
        }

        public void UpdateObeliskButtonVisibility()
        {
            obeliskButton.SetActive(FindObjectsOfType<MiningStructure>().Length > 0);
        }
    }
}
