using System;
using System.Collections.Generic;
using Selrenor.MobileMonetization;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace AdventureMiner
{
    /// <summary>
    /// Interstitial ads through the ad SDK; the game goes on when the ad closes.
    /// </summary>
    public class InterstitialAd
    {
        public static InterstitialAd Instance { get; } = new InterstitialAd();

        public void ShowAd(Action onClosed, bool mustServeNoAds)
        {
            AdvertisingSystem.ShowInterstitial("Interstitial");
            onClosed();
        }
    }

    /// <summary>
    /// Runs coroutines that outlive the objects that start them, and tells the game time.
    /// </summary>
    public class Timer : MonoBehaviour
    {
        private static Timer instance;

        public static Timer Instance => instance ? instance : (instance = new GameObject("Timer").AddComponent<Timer>());

        public static float Time => UnityEngine.Time.time;
    }

    public class SceneController
    {
        public static SceneController Instance { get; } = new SceneController();

        public string GetCurrentScene()
        {
            return SceneManager.GetActiveScene().name;
        }
    }

    /// <summary>
    /// Hands out coins from its pool: an unused one, else a new copy of the prefab.
    /// </summary>
    public class CoinSpawner : MonoBehaviour
    {
        private static CoinSpawner instance;

        public static CoinSpawner Instance => instance ? instance : (instance = new GameObject("CoinSpawner").AddComponent<CoinSpawner>());

        [SerializeField] private GameObject coinPrefab;
        private readonly List<Transform> coins = new List<Transform>();

        private void Awake()
        {
            instance = this;
        }

        public Transform GetCoin()
        {
            Transform coin = coins.Find(c => c && !c.gameObject.activeSelf);
            if (coin == null)
            {
                coin = coinPrefab ? Instantiate(coinPrefab, transform).transform : new GameObject("Coin").transform;
                coins.Add(coin);
            }
            return coin;
        }
    }

    /// <summary>
    /// The leaderboard service is not reached here: it answers with no levels.
    /// </summary>
    public class LeaderboardManager
    {
        public static LeaderboardManager Instance { get; } = new LeaderboardManager();

        public void GetLevels(bool refresh, Action<int[]> onLevels)
        {
            onLevels(new int[0]);
        }
    }

    public static class SideObject
    {
        /// <summary>
        /// Whether the player stands at an upgradable building.
        /// </summary>
        public static bool playerIsIn;
    }

    /// <summary>
    /// The upgrade tutorial: remembers the last upgrader the player left, to point at it again.
    /// </summary>
    public class Tutorial_Upgradable
    {
        public static Tutorial_Upgradable Instance { get; } = new Tutorial_Upgradable();

        public Vector3 LastFootPosition { get; private set; }
        public BuildingType LastType { get; private set; }

        public void RecalculateState(Vector3 footPosition, BuildingType type)
        {
            LastFootPosition = footPosition;
            LastType = type;
        }
    }

    public enum UpgradeType
    {
        Pickaxe,
        Stack,
        IdleMiner
    }

    public static class UpgradeManager
    {
        /// <summary>
        /// The same event as Miner.OnMaxCapacityReached.
        /// </summary>
        public static Action OnMaxCapacityReached
        {
            get => Miner.OnMaxCapacityReached;
            set => Miner.OnMaxCapacityReached = value;
        }

        /// <summary>
        /// The same event as Building_Upgradable.OnUpgrade.
        /// </summary>
        public static Action<UpgradeData> OnUpgradeBought
        {
            get => Building_Upgradable.OnUpgrade;
            set => Building_Upgradable.OnUpgrade = value;
        }
    }

    /// <summary>
    /// The popup with the upgrade button.
    /// </summary>
    public class UpgradePopup : MonoBehaviour
    {
        public static UpgradePopup instance;

        [SerializeField] private UnityEngine.UI.Button upgradeButton;

        private void Awake()
        {
            instance = this;
        }

        public UnityEngine.UI.Button GetUpgradeButton()
        {
            return upgradeButton;
        }

        public void ShowUpgradeButton()
        {
            upgradeButton.gameObject.SetActive(true);
        }
    }

    public static class InputManager
    {
        /// <summary>
        /// The player pressed the interact button.
        /// </summary>
        public static Action OnInteract;
    }

    public static class Keywords
    {
        public const string Player = "Player";
    }

    public static class PlayerPrefKeywords
    {
        public const string BuyableHQShipWasCalled = "BuyableHQShipWasCalled";
    }
}
