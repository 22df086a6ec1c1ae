/*
 * Raises OnEndLevelReached and reports the facility tutorial when any collider enters the trigger.
 * If the facility keyed by this object's name is already complete, it only plays a confirmation
 * sound instead. On wake, a facility that already exists hides the first child.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace AdventureMiner
{
    public class EndLevelTrigger : MonoBehaviour
    {
        public static Action OnEndLevelReached;
        private string key;
        private void Awake()
        {

            key = PrefsUtil.GetAlienNamePrefKey(transform.name);
            if(GameManager.Instance.FossilCollectionData.FacilityExists(key))
                gameObject.transform.GetChild(0).gameObject.SetActive(false);
        }

        private void OnTriggerEnter(Collider other)
        {
            if (GameManager.Instance.FossilCollectionData.FacilityComplete(key))
            {
                GameEvents.SoundEvent(SoundEvent.CONFIRMATION);
                return;
            }
            AnalyticsManager.Instance.OnTutorialComplete("facility_tutorial");
            OnEndLevelReached?.Invoke();
        }
    }
}
