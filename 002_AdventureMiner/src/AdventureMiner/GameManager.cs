using UnityEngine;

namespace AdventureMiner
{
    /// <summary>
    /// The game's saved progress that scripts reach without a reference.
    /// </summary>
    public class GameManager
    {
        public const string userZoneIdKey = "USER_ZONE_ID";

        public static GameManager Instance { get; } = new GameManager();

        public FossilCollection FossilCollectionData { get; } = new FossilCollection();

        public float playedTime;

        public Indicator ReachIndicator { get; } = new Indicator();
        public Indicator StrengthIndicator { get; } = new Indicator();
        public Indicator SpeedIndicator { get; } = new Indicator();
        public ProgressionState Progression { get; } = new ProgressionState();
        public UIState UI { get; } = new UIState();
        public ArriveTimeChecker arriveTimeChecker { get; } = new ArriveTimeChecker();
        public QuestSaver QuestSaver { get; } = new QuestSaver();
        public UIManager uiManager { get; } = new UIManager();
        public UpgradesManager UpgradesManager { get; } = new UpgradesManager();

        /// <summary>
        /// A HUD sign of an active power-up.
        /// </summary>
        public class Indicator
        {
            public bool IsShown { get; private set; }
            public void Show() => IsShown = true;
            public void Hide() => IsShown = false;
        }

        public class ProgressionState
        {
            public int CurrentZone => Zone.Current ? Zone.Current.id : 0;
        }

        public class UIState
        {
            public MineOresState MineOres { get; } = new MineOresState();
        }

        /// <summary>
        /// Whether the ores sold pay multiplied, as while the coins power-up runs.
        /// </summary>
        public class MineOresState
        {
            public bool MustMultiply;
        }

        /// <summary>
        /// When the ship was last called.
        /// </summary>
        public class ArriveTimeChecker
        {
            public float CalledAt { get; private set; }
            public void ResetChecker() => CalledAt = Time.time;
        }

        /// <summary>
        /// Alien facilities by key: known once saved, complete when saved as 1.
        /// </summary>
        public class FossilCollection
        {
            public bool FacilityExists(string key)
            {
                return PlayerPrefs.HasKey(key);
            }

            public bool FacilityComplete(string key)
            {
                return PlayerPrefs.GetInt(key, 0) == 1;
            }
        }
    }
}
