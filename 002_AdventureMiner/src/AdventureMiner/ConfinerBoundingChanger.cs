/*
 * Broadcasts its configured bounds collider through the static OnPlayerEnter event whenever any
 * collider enters its trigger, with no tag check.
 */
using System;
using Cinemachine;
using UnityEngine;
using UnityEngine.Serialization;

namespace AdventureMiner
{
    public class ConfinerBoundingChanger : MonoBehaviour
    {
        public static Action<Collider> OnPlayerEnter;
        [SerializeField] private Collider bounds;

        private void OnTriggerEnter(Collider other)
        {
            OnPlayerEnter?.Invoke(bounds);
        }
    }
}
