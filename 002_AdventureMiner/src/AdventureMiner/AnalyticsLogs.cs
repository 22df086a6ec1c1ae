using System.Collections.Generic;
using UnityEngine;

namespace AdventureMiner
{
    public class AnalyticsLogs : MonoBehaviour
    {
        [SerializeField] private float playedTimeAdditionInterval = 300;
        [Header("Only works in debug")]
        [SerializeField] private bool logKpis = false;

        private bool firstTimeInputRegistered = false;

        private float playedTimeAddition = 0;

        private string[] rvPlacementIDs;
        private Dictionary<string, string> placementIDs;
        public static Dictionary<string, string> PlacementIDs { get => instance.placementIDs; }

        private static AnalyticsLogs instance;

        #region Singleton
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

            DontDestroyOnLoad(this);
        }

        private void Start()
        {
            SplashScreenInitialization();
        }

        private void OnDestroy()
        {
        }
        #endregion

        #region Update
        private void Update()
        {
            playedTimeAddition += Time.unscaledDeltaTime;

            if (playedTimeAddition >= playedTimeAdditionInterval)
            {
                SaveTime();
            }
        }
        #endregion

        private void OnApplicationPause(bool pause)
        {
            if(pause)
            {
                SaveTime();
            }
        }

        private void SaveTime()
        {
            if (GameManager.Instance != null)
            {
                GameManager.Instance.playedTime += playedTimeAddition;
                playedTimeAddition = 0;
            }
        }

        #region EventHandlers

        private void SplashScreenInitialization()
        {
        }

        private void LoadingFirstGameScene()
        {
        }

        private void GameLevelLoaded(int zoneId)
        {
			if (firstTimeInputRegistered && DebugUtils.debugActive && logKpis)
            {
                Debug.Log("[Analytics.delegates] Game loaded for the first time.");
            }
        }

        private void FirstTimeInput()
        {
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
        }

        private void DoubleOresEffectActivated(int timeInSeconds)
        {
        }

        private void SpeedEffectActivated(int timeInSeconds)
        {
        }

        private void ReachEffectActivated(int timeInSeconds)
        {
        }

        private void PowerEffectActivated(int timeInSeconds)
        {
        }

        private void MagnetActivated(int timeInSeconds)
        {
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
        }

        private void RewardedSuggested(string rvPlacementID)
        {

        }

        private void RewardedTriggered(string rvPlacementID)
        {
        }

        private void RewardedMissed(string rvPlacementID)
        {
        }

        private void RewardedTaken(string rvPlacementID)
        {
        }

        private void RVFirstTaken()
        {
            if (DebugUtils.debugActive && logKpis)
                Debug.Log("[Analytics.delegates] RVFirstTaken");
        }

        private void RVFirstTakenByPlacement(string rvPlacementID)
        {
        }
        
        private void CheckForFirstTakens(string rvPlacementID)
        {
        }


        private void ISShowed(string interstitialPlacementID)
        {
        }

        private void ISFailed(string interstitialPlacementID)
        {
        }

        private void StageReached(int zone, int stage)
        {
        }

        private void EndLevelReached()
        {
            if (DebugUtils.debugActive && logKpis)
                Debug.Log($"[Analytics.delegates] EndLevelReached");
        }

        private void EnteredZone(int zoneID, string zoneName)
        {
        }

        private void ZoneExitedMultiple(int zoneID, int zoneCompletion)
        {
        }
        private void ZoneExitedUnique(int zoneID)
        {
        }


        private void ZoneDuration(int zoneID)
        {
        }

        private void ZoneCompletionWhenExit(int zoneID, int zoneCompletion)
        {
        }

        private void CheckForFirstLeftZone(int zoneID, int zoneCompletion)
        {
        }


        private void MuseumOpened()
        {
            if (DebugUtils.debugActive && logKpis)
                Debug.Log($"[Analytics.delegates] MuseumOpened");
        }

        private void FossilFound(FossilDefinition fossilDef)
        {
        }

        private void CollectibleCompleted(FossilDefinition fossilDef)
        {
        }

        private void KeyDropped()
        {
        }

        private void KeyCollected()
        {
        }
        #endregion
    }
}
