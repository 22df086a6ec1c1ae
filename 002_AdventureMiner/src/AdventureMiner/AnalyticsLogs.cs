/*
 * A persistent singleton subscribes to static events from gameplay, tutorial, monetization, zone
 * and collectible code and turns each one into a KPI line on the Unity console. A line is written
 * only when DebugUtils.debugActive and logKpis are both set. The class also counts unscaled play
 * time and adds it to GameManager.Instance.playedTime at every interval and when the app pauses.
 * PlayerPrefs flags mark the first rewarded video and the first exit from each zone, so those KPIs
 * are logged once per flag. Only the surviving instance subscribes in Awake, and OnDestroy removes
 * every handler.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AdventureMiner
{
    public class AnalyticsLogs : MonoBehaviour
    {
        /// <summary>
        /// Seconds of unscaled time gathered before they are added to the saved play time; the
        /// default of 300 is five minutes.
        /// </summary>
        [SerializeField] private float playedTimeAdditionInterval = 300;
        /// <summary>
        /// Every KPI line needs both this flag and DebugUtils.debugActive; turning either one off
        /// silences all handlers.
        /// </summary>
        [Header("Only works in debug")]
        [SerializeField] private bool logKpis = false;

        /// <summary>
        /// Set by the first pointer-down this instance receives and never cleared here, so it lasts
        /// for one run and is not saved.
        /// </summary>
        private bool firstTimeInputRegistered = false;

        /// <summary>
        /// Seconds played since the last flush into GameManager; it is reset only when a flush
        /// succeeds.
        /// </summary>
        private float playedTimeAddition = 0;

        private string[] rvPlacementIDs;
        private Dictionary<string, string> placementIDs;
        public static Dictionary<string, string> PlacementIDs { get => instance.placementIDs; }

        /// <summary>
        /// The first instance to wake; later copies destroy themselves in SingletonAwake.
        /// </summary>
        private static AnalyticsLogs instance;

        #region Singleton
        /// <summary>
        /// Returns false for a duplicate after destroying its whole GameObject, which tells Awake
        /// to skip subscribing.
        /// </summary>
        private bool SingletonAwake()
        {
            if (instance == null)
            {
                instance = this;
                return true;
            }
            else
            {
                Destroy(gameObject);
                return false;
            }
        }
        #endregion

        #region MonoBehaviour Messages 

        private void Awake()
        {
            if (!SingletonAwake()) return;

            // Keeps this object across scene loads, so its subscriptions and the play-time counter
            // survive level changes.
            DontDestroyOnLoad(this);
            // Each handler added here has a matching removal in OnDestroy; a new subscription
            // needs its removal there too, or the static event keeps a reference to a destroyed
            // object.
            JoystickInputManager.onPointerDown += FirstTimeInput;
            LevelManager.OnLevelStarted += GameLevelLoaded;
            TutorialManager.OnSellOresTutorialActivated += TutorialTriggeredSell;
            TutorialManager.OnToolUpgradeTutorialActivated += TutorialTriggeredUpgrade;
            TutorialManager.OnCompletedOnboarding += CompletedOnboarding;
            Building_Upgradable.OnUpgrade += BuildingUpgraded;
            Miner.OnDoubleOreBoostStarted += DoubleOresEffectActivated;
            Miner.OnSpeedBoostStarted += SpeedEffectActivated;
            Miner.OnReachBoostStarted += ReachEffectActivated;
            Miner.OnStrengthBoostStarted += PowerEffectActivated;
            Miner.OnMagnetBoostStarted += MagnetActivated;
            ShipCallScreen.OnMustCallShip += DeliveredShipCall;
            Building_OreBuyer.OnExchangeOres += ExchangeOres;
            Miner.OnMaxCapacityReached += MaxCapacityReached;
            MonetizationScreen.OnDisplayWindow += RewardedSuggested;
            MonetizationScreen.OnWatchAdButtonWindow += RewardedTriggered;
            MonetizationScreen.OnMissItButtonWindow += RewardedMissed;
            MonetizationScreen.OnRewardedTaken += RewardedTaken;
            MonetizationManager.OnInterstitialShowed += ISShowed;
            MonetizationManager.OnInterstitialFailed += ISFailed;
            StageTrigger.OnStageReached += StageReached;
            EndLevelTrigger.OnEndLevelReached += EndLevelReached;
            Zone.OnPlayerEnteredZone += EnteredZone;
            Zone.OnPlayerExitedZone += CheckForFirstLeftZone;
            SetMuseumAsOpened.OnSetMuseumAsOpened += MuseumOpened;
            CollectableFossil.OnFossilFound += FossilFound;
            CollectableFossil.OnFossilCollectionCompleted += CollectibleCompleted;
            Zone.OnKeyDropped += KeyDropped;
            Key.OnKeyCollected += KeyCollected;
        }

        private void Start()
        {
            SplashScreenInitialization();
        }

        private void OnDestroy()
        {
            // A duplicate destroyed in Awake also runs this; C# delegate removal matches both
            // method and target, so it cannot remove the surviving instance's handlers.
            JoystickInputManager.onPointerDown -= FirstTimeInput;
            LevelManager.OnLevelStarted -= GameLevelLoaded;
            TutorialManager.OnSellOresTutorialActivated -= TutorialTriggeredSell;
            TutorialManager.OnToolUpgradeTutorialActivated -= TutorialTriggeredUpgrade;
            TutorialManager.OnCompletedOnboarding -= CompletedOnboarding;
            Building_Upgradable.OnUpgrade -= BuildingUpgraded;
            Miner.OnDoubleOreBoostStarted -= DoubleOresEffectActivated;
            Miner.OnSpeedBoostStarted -= SpeedEffectActivated;
            Miner.OnReachBoostStarted -= ReachEffectActivated;
            Miner.OnStrengthBoostStarted -= PowerEffectActivated;
            Miner.OnMagnetBoostStarted -= MagnetActivated;
            ShipCallScreen.OnMustCallShip -= DeliveredShipCall;
            Building_OreBuyer.OnExchangeOres -= ExchangeOres;
            Miner.OnMaxCapacityReached -= MaxCapacityReached;
            MonetizationScreen.OnDisplayWindow -= RewardedSuggested;
            MonetizationScreen.OnWatchAdButtonWindow -= RewardedTriggered;
            MonetizationScreen.OnMissItButtonWindow -= RewardedMissed;
            MonetizationScreen.OnRewardedTaken -= RewardedTaken;
            MonetizationManager.OnInterstitialShowed -= ISShowed;
            MonetizationManager.OnInterstitialFailed -= ISFailed;
            StageTrigger.OnStageReached -= StageReached;
            EndLevelTrigger.OnEndLevelReached -= EndLevelReached;
            Zone.OnPlayerEnteredZone -= EnteredZone;
            Zone.OnPlayerExitedZone -= CheckForFirstLeftZone;
            SetMuseumAsOpened.OnSetMuseumAsOpened -= MuseumOpened;
            CollectableFossil.OnFossilFound -= FossilFound;
            CollectableFossil.OnFossilCollectionCompleted -= CollectibleCompleted;
            Zone.OnKeyDropped -= KeyDropped;
            Key.OnKeyCollected -= KeyCollected;
        }

        // A KPI event, logged while debug and logging are on
        private void Kpi(string kpi)
        {
            if (DebugUtils.debugActive && logKpis)
                Debug.Log("[Analytics.delegates] " + kpi);
        }
        #endregion

        #region Update
        private void Update()
        {
            // Unscaled time keeps counting when Time.timeScale is lowered or set to zero, so
            // slowed or frozen gameplay still counts as played.
            playedTimeAddition += Time.unscaledDeltaTime;

            // With the default 300, the first frame at or past 300 s flushes; for example, 300.016
            // s is added whole and the counter restarts at 0.
            if (playedTimeAddition >= playedTimeAdditionInterval)
            {
                SaveTime();
            }
        }
        #endregion

        private void OnApplicationPause(bool pause)
        {
            // Flushes partial time when the app goes to the background, so time short of the
            // interval reaches GameManager before the app is suspended.
            if(pause)
            {
                SaveTime();
            }
        }

        private void SaveTime()
        {
            // Without a GameManager the counter is kept rather than reset, and Update retries
            // every frame until one exists.
            if (GameManager.Instance != null)
            {
                GameManager.Instance.playedTime += playedTimeAddition;
                playedTimeAddition = 0;
            }
        }

        #region EventHandlers

        private void SplashScreenInitialization()
        {
            Kpi("SplashScreen");
        }

        private void LoadingFirstGameScene()
        {
            Kpi("LoadingFirstGameScene");
        }

        private void GameLevelLoaded(int zoneId)
        {
			// Logs only after FirstTimeInput has set the flag; level starts before any
			// pointer-down produce no line.
			if (firstTimeInputRegistered && DebugUtils.debugActive && logKpis)
            {
                Debug.Log("[Analytics.delegates] Game loaded for the first time.");
            }
        }

        private void FirstTimeInput()
        {
			// The flag lets only the first pointer-down of the run log.
			if (!firstTimeInputRegistered)
            {
                firstTimeInputRegistered = true;
                if (DebugUtils.debugActive && logKpis)
                    Debug.Log("[Analytics.delegates] First Input");
            }
        }

        private void TutorialTriggeredMine()
        {
            if (DebugUtils.debugActive && logKpis)
                Debug.Log("[Analytics.delegates] TutorialMineTriggered");
        }

        private void TutorialTriggeredSell()
        {
            if (DebugUtils.debugActive && logKpis)
                Debug.Log("[Analytics.delegates] TutorialSellTriggered");
        }

        private void TutorialTriggeredUpgrade()
        {
            if (DebugUtils.debugActive && logKpis)
                Debug.Log("[Analytics.delegates] TutorialUpgradeTriggered");
        }

        private void CompletedOnboarding()
        {
            if (DebugUtils.debugActive && logKpis)
                Debug.Log("[Analytics.delegates] CompletedOnBoarding");
        }

        private void BuildingUpgraded(UpgradeData data)
        {
            Kpi($"BuildingUpgraded: {data.upgradeType} {data.level}");
        }

        private void DoubleOresEffectActivated(int timeInSeconds)
        {
            Kpi($"DoubleOresActivated: {timeInSeconds}");
        }

        private void SpeedEffectActivated(int timeInSeconds)
        {
            Kpi($"SpeedActivated: {timeInSeconds}");
        }

        private void ReachEffectActivated(int timeInSeconds)
        {
            Kpi($"ReachActivated: {timeInSeconds}");
        }

        private void PowerEffectActivated(int timeInSeconds)
        {
            Kpi($"PowerActivated: {timeInSeconds}");
        }

        private void MagnetActivated(int timeInSeconds)
        {
            Kpi($"MagnetActivated: {timeInSeconds}");
        }

        private void GoldObeliskActivated()
        {
            if (DebugUtils.debugActive && logKpis)
                Debug.Log($"[Analytics.delegates] GoldObeliskActivated");
        }

        private void DeliveredShipCall()
        {
            if (DebugUtils.debugActive && logKpis)
                Debug.Log($"[Analytics.delegates] DeliveredShipCall");
        }

        private void ExchangeOres(double currencyGained)
        {
            if (DebugUtils.debugActive && logKpis)
                Debug.Log($"[Analytics.delegates] ConsummableExchanged: ({currencyGained})");
        }

        private void MaxCapacityReached()
        {
            Kpi("MaxCapacityReached");
        }

        private void RewardedSuggested(string rvPlacementID)
        {
            Kpi($"RewardedSuggested: {rvPlacementID}");
        }

        private void RewardedTriggered(string rvPlacementID)
        {
            Kpi($"RewardedTriggered: {rvPlacementID}");
        }

        private void RewardedMissed(string rvPlacementID)
        {
            Kpi($"RewardedMissed: {rvPlacementID}");
        }

        private void RewardedTaken(string rvPlacementID)
        {
            Kpi($"RewardedTaken: {rvPlacementID}");
            // Logged before the first-take check, so the plain RewardedTaken line always comes
            // before any first-take line.
            CheckForFirstTakens(rvPlacementID);
        }

        private void RVFirstTaken()
        {
            if (DebugUtils.debugActive && logKpis)
                Debug.Log("[Analytics.delegates] RVFirstTaken");
        }

        private void RVFirstTakenByPlacement(string rvPlacementID)
        {
            Kpi($"RVFirstTaken: {rvPlacementID}");
        }
        
        // The first rewarded video of all, and of each placement, are KPIs of their own
        private void CheckForFirstTakens(string rvPlacementID)
        {
            if (!PlayerPrefs.HasKey("RV_TAKEN"))
                RVFirstTaken();
            if (!PlayerPrefs.HasKey("RV_TAKEN_" + rvPlacementID))
                RVFirstTakenByPlacement(rvPlacementID);
            // Both keys are written after the checks, so the take that finds a key missing is the
            // one counted. For example, the first take at placement X logs both first-take KPIs,
            // and a later first take at placement Y logs only the per-placement one.
            PlayerPrefs.SetInt("RV_TAKEN", 1);
            PlayerPrefs.SetInt("RV_TAKEN_" + rvPlacementID, 1);
        }


        private void ISShowed(string interstitialPlacementID)
        {
            Kpi($"ISShowed: {interstitialPlacementID}");
        }

        private void ISFailed(string interstitialPlacementID)
        {
            Kpi($"ISFailed: {interstitialPlacementID}");
        }

        private void StageReached(int zone, int stage)
        {
            Kpi($"StageReached: {zone} {stage}");
        }

        private void EndLevelReached()
        {
            if (DebugUtils.debugActive && logKpis)
                Debug.Log($"[Analytics.delegates] EndLevelReached");
        }

        private void EnteredZone(int zoneID, string zoneName)
        {
            Kpi($"EnteredZone: {zoneID} {zoneName}");
        }

        private void ZoneExitedMultiple(int zoneID, int zoneCompletion)
        {
            Kpi($"ZoneExited: {zoneID} {zoneCompletion}");
        }
        private void ZoneExitedUnique(int zoneID)
        {
            Kpi($"ZoneExitedFirstTime: {zoneID}");
        }


        private void ZoneDuration(int zoneID)
        {
            // Time.time is the scaled time since the game started, not a span measured from
            // entering the zone.
            Kpi($"ZoneDuration: {zoneID} {Time.time}");
        }

        private void ZoneCompletionWhenExit(int zoneID, int zoneCompletion)
        {
            Kpi($"ZoneCompletionWhenExit: {zoneID} {zoneCompletion}");
        }

        // Every exit counts; the first exit of a zone also counts on its own
        private void CheckForFirstLeftZone(int zoneID, int zoneCompletion)
        {
            // These three KPIs log before the first-exit check, so they fire on every exit.
            ZoneExitedMultiple(zoneID, zoneCompletion);
            ZoneCompletionWhenExit(zoneID, zoneCompletion);
            ZoneDuration(zoneID);
            // The marker is per zone ID and is written before ZoneExitedUnique logs. Leaving zone
            // 3 twice logs the unique KPI only the first time, and also in later sessions once the
            // prefs are saved.
            if (PlayerPrefs.HasKey("ZONE_LEFT_" + zoneID))
                return;
            PlayerPrefs.SetInt("ZONE_LEFT_" + zoneID, 1);
            ZoneExitedUnique(zoneID);
        }


        private void MuseumOpened()
        {
            if (DebugUtils.debugActive && logKpis)
                Debug.Log($"[Analytics.delegates] MuseumOpened");
        }

        private void FossilFound(FossilDefinition fossilDef)
        {
            Kpi($"FossilFound: {fossilDef.id}");
        }

        private void CollectibleCompleted(FossilDefinition fossilDef)
        {
            // Logs the fossil's collection rather than its id.
            Kpi($"CollectibleCompleted: {fossilDef.collection}");
        }

        private void KeyDropped()
        {
            Kpi("KeyDropped");
        }

        private void KeyCollected()
        {
            Kpi("KeyCollected");
        }
        #endregion
    }
}
