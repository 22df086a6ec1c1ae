/*
 * Wraps GameAnalytics calls in static helpers that report progression, resource flows and design
 * events, and echoes most of them to the Unity console. One persistent copy initializes the SDK in
 * Awake. The helpers do not check IsInstanced, so callers can test it before logging.
 */
using GameAnalyticsSDK;
using UnityEngine;

namespace AdventureMiner 
{
    public class GameAnalyticsLogs : MonoBehaviour
    {
        private static GameAnalyticsLogs instance;
        public static bool IsInstanced => instance != null;
        
        /// <summary>
        /// The first copy keeps itself across scene loads and initializes the SDK. Any later copy
        /// destroys its own GameObject before it reaches the SDK.
        /// </summary>
        private void Awake()
        {
            if (instance != null)
            {
                Destroy(gameObject);
                return;
            }
            
            instance = this;
            DontDestroyOnLoad(gameObject);
            GameAnalytics.Initialize();
        }
        

        #region Progression

        /// <summary>
        /// The chapter comes from integer division by ten, so level 25 reports as Chapter_2,
        /// Level_25, and levels 0 to 9 fall in Chapter_0.
        /// </summary>
        public static void LogLevelStartEvent(int level)
        {
            LogLevelStartEvent(level / 10, level);
        }
        /// <summary>
        /// Builds the same two ids as the complete and fail helpers; only the status differs.
        /// </summary>
        public static void LogLevelStartEvent(int chapter, int level)
        {
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, "Chapter_" + chapter, "Level_" + level);
            Debug.Log("event start: " + "Chapter_" + chapter + ", Level_" + level);
        }
        public static void LogLevelCompleteEvent(int level)
        {
            LogLevelCompleteEvent(level / 10, level);
        }
        public static void LogLevelCompleteEvent(int chapter, int level)
        {
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, "Chapter_" + chapter, "Level_" + level);
            Debug.Log("event complete: " + "Chapter_" + chapter + ", Level_" + level);
        }
        public static void LogLevelFailEvent(int level)
        {
            LogLevelFailEvent(level / 10, level);
        }
        public static void LogLevelFailEvent(int chapter, int level)
        {
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Fail, "Chapter_" + chapter, "Level_" + level);
            Debug.Log("event fail: " + "Chapter_" + chapter + ", Level_" + level);
        }

        #endregion
        
        #region Resources

        /// <summary>
        /// This is a Source flow under the fixed currency name "currency". resourceType and
        /// fromWhat become the event's item type and item id.
        /// </summary>
        public static void LogCurrencyGainEvent(float amount, string resourceType, string fromWhat)
        {
            GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "currency", amount, resourceType, fromWhat);
            Debug.Log("currency " +  amount + " GAIN From " + resourceType + ": " + fromWhat);
        }
        /// <summary>
        /// Mirrors the gain helper with a Sink flow, so spending is reported against the same
        /// currency and item fields.
        /// </summary>
        public static void LogCurrencyUseEvent(float amount, string resourceType, string onWhat)
        {
            GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "currency", amount, resourceType, onWhat);
            Debug.Log("currency " +  amount + " USE From " + resourceType + ": " + onWhat);
        }

        /// <summary>
        /// Life flows reuse the resource event with currency "life" and the fixed item type
        /// "refill"; only the item id varies.
        /// </summary>
        public static void LogLifeGainEvent(float amount, string fromWhat)
        {
            GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "life", amount, "refill", fromWhat);
            Debug.Log("life " +  amount + " GAIN from " + fromWhat);
        }
        public static void LogLifeLostEvent(float amount, string onWhat)
        {
            GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "life", amount, "refill", onWhat);
            Debug.Log("life " +  amount + " LOST for " + onWhat);
        }

        /// <summary>
        /// The caller picks the currency name, for resources other than currency and life.
        /// </summary>
        public static void LogCustomResourceGainEvent(string resourceName, float amount, string resourceType, string fromWhat)
        {
            GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, resourceName, amount, resourceType, fromWhat);
            Debug.Log("custom resource " + resourceName + "  " +  amount + " GAIN From " + resourceType + ": " + fromWhat);
        }
        public static void LogCustomResourceLostEvent(string resourceName, float amount, string resourceType, string onWhat)
        {
            GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, resourceName, amount, resourceType, onWhat);
            Debug.Log("custom resource " + resourceName + "  " +  amount + " LOST On " + resourceType + ": " + onWhat);
        }
        #endregion

        #region CustomEvent
        
        /// <summary>
        /// Design events go to GameAnalytics only, with no console echo.
        /// </summary>
        public static void LogCustomEvent(string eventName)
        {
            GameAnalytics.NewDesignEvent(eventName);
        }
        /// <summary>
        /// This overload attaches a numeric value to the same event name.
        /// </summary>
        public static void LogCustomEvent(string eventName, float eventValue)
        {
            GameAnalytics.NewDesignEvent(eventName, eventValue);
        }
        #endregion
    }
}
