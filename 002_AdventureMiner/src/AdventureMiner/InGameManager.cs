using System;

namespace AdventureMiner
{
    /// <summary>
    /// The running level: its zone, completion and earnings.
    /// </summary>
    public class InGameManager
    {
        public static InGameManager instance { get; } = new InGameManager();

        public double EarningMultiplier = 1;

        public static int CurrentZone => GameManager.Instance.Progression.CurrentZone;

        /// <summary>
        /// Levels count from 1, one a zone.
        /// </summary>
        public static int CurrentLevel => CurrentZone + 1;

        /// <summary>
        /// Tells again that the museum is open, once it is.
        /// </summary>
        public static void SetMuseumAsOpened()
        {
            if (AdventureMiner.SetMuseumAsOpened.IsOpened)
                AdventureMiner.SetMuseumAsOpened.OnSetMuseumAsOpened?.Invoke();
        }

        /// <summary>
        /// The same event as Zone.OnPlayerEnteredZone.
        /// </summary>
        public static Action<int, string> OnPlayerEnteredZone
        {
            get => Zone.OnPlayerEnteredZone;
            set => Zone.OnPlayerEnteredZone = value;
        }

        /// <summary>
        /// The same event as Zone.OnPctOfBlocksChanged.
        /// </summary>
        public static Action<float> OnPercentageOfCompletionChange
        {
            get => Zone.OnPctOfBlocksChanged;
            set => Zone.OnPctOfBlocksChanged = value;
        }
    }
}
