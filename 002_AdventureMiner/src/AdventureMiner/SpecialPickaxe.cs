/*
 * A collectible power-up pickaxe that moves to a spot through Setup and becomes collectable once
 * the appear sequence completes. On contact with the character it raises
 * OnMustShowSpecialPickaxeScreen with its IsFree flag and destroys itself. It listens to
 * EventManager's pickaxe events from Awake to OnDestroy, and a live instance destroys itself when
 * OnPickaxeAppear fires.
 */
using TMPro;
using System;
using UnityEngine;

namespace AdventureMiner
{
    public partial class SpecialPickaxe : MonoBehaviour
    {
        public SpecialEffectType Type => type;
        public bool IsFree { get; set; }
        public static Action<bool> OnMustShowSpecialPickaxeScreen;
        [SerializeField] private float height;

        [SerializeField] private SpecialEffectType type;

        private bool reachedDestination;

        private void Awake()
        {
            IsFree = false;
            // Particles run on unscaled time so they keep playing when Time.timeScale is changed
            // or set to 0.
            ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem particle in particles)
            {
                var main = particle.main;
                main.useUnscaledTime = true;
            }
            EventManager.OnPickaxeAppear += HandleNewSpecialAppear;
            EventManager.OnPickaxeAppearComplete += HandleComplete;
        }

        private void OnDestroy()
        {
            EventManager.OnPickaxeAppear -= HandleNewSpecialAppear;
            EventManager.OnPickaxeAppearComplete -= HandleComplete;
        }

        private void HandleNewSpecialAppear()
        {
            Destroy(this.gameObject);
        }

        private void HandleComplete()
        {
            reachedDestination = true;
        }

        private void OnTriggerEnter(Collider other)
        {
            // Contacts that come before OnPickaxeAppearComplete, or from anything not tagged "Tag
            // Character", are ignored.
            if (!reachedDestination || !other.CompareTag("Tag Character")) return;
            AudioManager.PlaySFX("powerup");
            ShowPickaxeScreen();
            Destroy(gameObject);
        }

        private void ShowPickaxeScreen()
        {
            OnMustShowSpecialPickaxeScreen?.Invoke(IsFree);
        }

        public void Setup(Vector3 destination)
        {
            // Passes an empty callback, so nothing extra runs when the move ends.
            StartCoroutine(MoveToSpot(destination, delegate
            {
            }));
        }

        public void SetType(SpecialEffectType type)
        {
            this.type = type;
        }
    }
}
