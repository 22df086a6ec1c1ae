/*
 * Spawns chosen zone prefabs at preset locations from a settings panel. A dropdown picks the
 * prefab, a slider picks the location, and each new zone replaces the previous one at that slot.
 * One copy persists across scenes, and the static OpenSettings toggles its panel.
 */
using System.Collections.Generic;
using AKSaigyouji.Modules;
using TMPro;
using UI.PageFramework;
using UnityEngine;
using UnityEngine.UI;

namespace AdventureMiner
{
    public class LevelDesignSettings : MonoBehaviour {
        [SerializeField] private Transform[] zoneLocations;

        [SerializeField] private GameObject[] zonePrefabs;
        [SerializeField] private TMP_Dropdown zonePrefabDropdown;
        [SerializeField] private Slider zoneLocationSlider;
        
        [SerializeField] private GameObject settings;

        [SerializeField] private TextMeshProUGUI labelSlider;
        
        private Dictionary<int, GameObject> locationSpawnedZones;
        
        private static LevelDesignSettings instance;

        /// <summary>
        /// Returns false for a later copy, which destroys itself so that Awake skips creating its
        /// dictionary.
        /// </summary>
        private bool SingletonAwake() {
            if (instance != null) {
                Destroy(gameObject);
                return false;
            }

            instance = this;
            DontDestroyOnLoad(gameObject);
            return true;
        }
        
        public static void OpenSettings() {
            // Flips the panel based on whether it is active in the hierarchy. This needs the first
            // copy's Awake to have run.
            instance.settings.SetActive(!instance.settings.activeInHierarchy);
        }

        public void UpdateSliderLabel() {
            labelSlider.text = "ID " + zoneLocationSlider.value;
        }

        private void Awake() {
            if (!SingletonAwake()) return;

            locationSpawnedZones = new Dictionary<int, GameObject>();
        }

        public void CreateZone() {
            // The slider value rounds to a slot index (2.6 gives 3), and that index must be valid
            // in zoneLocations.
            int location = Mathf.RoundToInt(zoneLocationSlider.value);
            GameObject zone = Instantiate(zonePrefabs[zonePrefabDropdown.value], zoneLocations[location].position, 
                zoneLocations[location].rotation, this.transform);
            // New zones start inactive and are parented under this persistent object.
            zone.SetActive(false);
            // The zone made at a location takes the place of the one made there before
            if (locationSpawnedZones.TryGetValue(location, out GameObject old))
                Destroy(old);
            locationSpawnedZones[location] = zone;
        }
    }
}
