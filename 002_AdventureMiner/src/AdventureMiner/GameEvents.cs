using System;

namespace AdventureMiner
{
    public enum SoundEvent
    {
        CONFIRMATION,
        FOSSIL_FOUND
    }

    /// <summary>
    /// Sounds the game asks for; the audio listens.
    /// </summary>
    public static class GameEvents
    {
        public static Action<SoundEvent> OnSoundEvent;

        public static void SoundEvent(SoundEvent sound)
        {
            OnSoundEvent?.Invoke(sound);
        }
    }
}
