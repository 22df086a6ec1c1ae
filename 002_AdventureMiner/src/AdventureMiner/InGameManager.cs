using System;

namespace AdventureMiner
{
    /// <summary>
    /// The running level: its zone, completion and earnings.
    /// </summary>
    public class InGameManager
    {
        public static InGameManager instance { get; } = new InGameManager();

        /// <summary>
        /// Coin boosters multiply the shown currency; none runs here.
        /// </summary>
        public static double BoosterCoinCount = 1;

        public double EarningMultiplier = 1;

        public static int CurrentZone => LevelManager.CurrentZone;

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
