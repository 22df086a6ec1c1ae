// Stand-in for MoreMountains NiceVibrations, which drives the phone's vibration motor (a device): it
// plays nothing, and records and logs each vibration asked for, so a run shows what was played.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MoreMountains.NiceVibrations
{
    public enum HapticTypes { Selection, Success, Warning, Failure, LightImpact, MediumImpact, HeavyImpact, RigidImpact, SoftImpact, None }

    public static class MMVibrationManager
    {
        /// <summary>What the motor was asked to play, in order (not part of the real package).</summary>
        public static readonly List<string> Played = new List<string>();

        static bool hapticsActive = true;

        /// <summary>The global switch: while off, nothing plays.</summary>
        public static void SetHapticsActive(bool status) => hapticsActive = status;

        static void Play(string what)
        {
            if (!hapticsActive) return;
            Played.Add(what);
            Debug.Log("[Haptics] " + what);
        }

        public static void Vibrate() => Play("Vibrate");
        public static void Haptic(HapticTypes type, bool defaultToRegularVibrate = false) => Play("Haptic " + type);
        public static void TransientHaptic(float intensity, float sharpness) =>
            Play(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Transient {0:0.##}/{1:0.##}", intensity, sharpness));

        public static IEnumerator Rumble(HapticTypes type)
        {
            Play("Rumble " + type);
            yield return null;
        }

        public static IEnumerator Rumble(float intensity, float sharpness, float duration)
        {
            Play(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Rumble {0:0.##}/{1:0.##} for {2:0.##}s", intensity, sharpness, duration));
            yield return new WaitForSeconds(duration);
        }
    }
}
