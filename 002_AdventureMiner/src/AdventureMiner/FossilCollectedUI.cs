/*
 * Shows a fossil-found screen for fossils from golden ore and from collectable fossils alike: the
 * fossil's 3D transform is moved onto the screen's icon, set to layer 9 with all its children, the
 * screen is activated, an analytics event is logged and OnFossilCollected is raised. CloseScreen
 * closes the inventory, hides the screen and hides that fossil object. collectedFossil holds only
 * the last fossil shown, so a second fossil arriving before close replaces the first.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace AdventureMiner
{
    public class FossilCollectedUI : ScreenUI
    {
        public static Action OnFossilCollected;

        [SerializeField] private GameObject fossilCollectedScreen = null;
        [SerializeField] private Image fossilIcon = null;
        [SerializeField] private Button closeButton = null;

        private Transform collectedFossil;

        private void Awake()
        {
            GoldenOre.OnFossilCollected += GroundFossilCollected;
            CollectableFossil.OnFossilCollected += CollectableFossilCollected;
            closeButton.onClick.AddListener(CloseScreen);
        }

        private void OnDestroy()
        {
            GoldenOre.OnFossilCollected -= GroundFossilCollected;
            CollectableFossil.OnFossilCollected -= CollectableFossilCollected;
        }

        // A fossil mined out of its block shows the same way
        private void CollectableFossilCollected(FossilDefinition fossil, Transform visual)
        {
            GroundFossilCollected(fossil.collection, fossil.fossilIcon, visual);
        }

        private void GroundFossilCollected(string collectionName, Sprite icon, Transform fossil)
        {
            fossilIcon.sprite = icon;

            collectedFossil = fossil;

            ChangeLayer(collectedFossil.transform, 9); // Default Unlit

            // SetParent keeps the world rotation and scale, and only the position is then reset to
            // the icon's origin so the fossil sits centred on it.
            collectedFossil.SetParent(fossilIcon.transform);

            collectedFossil.localPosition = new Vector3(0, 0, 0);

            gameObject.SetActive(true);

            // Analytics gets the collection name together with the current zone and level read
            // from InGameManager.
            UnityAnalyticsHandler.Fossils.CollectFossil(collectionName, InGameManager.CurrentZone, InGameManager.CurrentLevel);

            // Raised only after the screen is active, so listeners run with it already open.
            OnFossilCollected?.Invoke();

        }

        private void ChangeLayer(Transform obj, int layer)
        {
            // Walks the hierarchy depth first; a null transform ends that branch.
            if (obj == null)
                return;

            obj.gameObject.layer = layer;

            foreach (Transform child in obj)
            {
                if (child == null)
                {
                    continue;
                }

                child.gameObject.layer = layer;

                ChangeLayer(child, layer);
            }
        }

        // Closing the screen also closes the inventory, which completes the fossil's quest
        public void CloseScreen()
        {
            GameManager.Instance.uiManager.uiInventory.Close();
            gameObject.SetActive(false);

            // The fossil object stays parented under the icon and is only deactivated.
            collectedFossil.gameObject.SetActive(false);
        }
    }
}
