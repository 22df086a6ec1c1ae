/*
 * Raises the inspector-assigned UnityEvent whenever any collider enters this object's trigger.
 */
using UnityEngine;
using UnityEngine.Events;

namespace AdventureMiner
{
    public class EventTrigger : MonoBehaviour
    {
        public UnityEvent OnPlayerEnterTrigger;

        private void OnTriggerEnter(Collider other)
        {
            OnPlayerEnterTrigger?.Invoke();
        }
    }    
}
