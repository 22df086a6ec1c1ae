/*
 * Plays a copy of a listed particle effect, matched by object name, at a given position and
 * rotation; the holder that woke last serves all static calls.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AdventureMiner
{
    /// <summary>
    /// Plays the named particle effects where they are asked for.
    /// </summary>
    public class EffectHolder : MonoBehaviour
    {
        private static EffectHolder instance;

        [SerializeField] private List<ParticleSystem> effects;

        private void Awake()
        {
            instance = this;
        }

        public static void PlayEffect(string effectName, Vector3 position, Quaternion rotation)
        {
            // With no holder awake or no name match, nothing plays.
            ParticleSystem effect = instance ? instance.effects.Find(e => e.name == effectName) : null;
            if (effect == null)
                return;
            ParticleSystem played = Instantiate(effect, position, rotation);
            played.Play();
            // Each copy is destroyed two seconds after it starts.
            Destroy(played.gameObject, 2f);
        }
    }
}
