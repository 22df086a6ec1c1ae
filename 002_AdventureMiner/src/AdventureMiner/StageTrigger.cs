/*
 * Records a zone and stage as reached the first time the player enters this trigger. It saves a
 * PlayerPrefs flag, stores the zone as the user's zone and raises OnStageReached. A trigger that
 * was already reached turns itself off on load.
 */
using System;
using UnityEngine;

namespace AdventureMiner
{
    public class StageTrigger : MonoBehaviour
    {
        public static Action<int, int> OnStageReached;

        [SerializeField] private int zone;
        [SerializeField] private int stage;

        private string key;

        private void Awake()
        {
            // The key joins the two numbers with no separator, e.g. zone 2 and stage 3 give
            // "Reached23".
            key = "Reached" + zone.ToString() + stage.ToString();

            var isReached = PlayerPrefs.GetInt(key, 0);

            if (isReached == 1)
                gameObject.SetActive(false);
        }

        private void OnTriggerEnter(Collider other)
        {
            if (other.CompareTag("Player"))
            {
                PlayerPrefs.SetInt(key, 1);
                PlayerPrefs.SetString(GameManager.userZoneIdKey, zone.ToString());
                OnStageReached?.Invoke(zone, stage);
                // Turning the trigger off right away keeps the event from firing again during this
                // session.
                gameObject.SetActive(false);
            }
        }
    }
}
