using MoreMountains.NiceVibrations;

namespace Common
{
    /// <summary>
    /// Plays the feel of a hit on the device.
    /// </summary>
    public static class MaterialMaster
    {
        public static void PlayVibration(HapticTypes type)
        {
            MMVibrationManager.Haptic(type);
        }
    }
}
