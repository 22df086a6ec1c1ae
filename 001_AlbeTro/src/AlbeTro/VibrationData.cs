/*
 * Stores the settings for one vibration: how it is produced, whether it taps, runs continuously or
 * repeats, and its strength, sharpness, timing and preloaded ID.
 */
using System;

namespace AlbeTro
{
    /// <summary>
    /// Marked serializable so Unity can save it inline, for example in the data field of
    /// VibrationDataAsset.
    /// </summary>
    [System.Serializable]
    public class VibrationData
    {
        public VibrationType type;
        public VibrationMode mode;
        public MoreMountains.NiceVibrations.HapticTypes haptic;
        public float intensity;
        public float sharpness;
        public int multipleInterval;
        public int multipleAmount;
        public int continuousInterval;
        public float continuousDuration;
        public int preLoadedID;
    }
    public enum VibrationType
    {
        Haptic,
        Transient,
        Preset,
        PreLoaded
    }
    
    public enum VibrationMode
    {
        Tap,
        Continuous,
        Multiple
    }
}
