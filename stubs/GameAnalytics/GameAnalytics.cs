// Stand-in for the GameAnalytics SDK (an analytics service): it sends nothing, and records and logs
// each event, so a run shows what would have been sent.
using System.Collections.Generic;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus { Undefined, Start, Complete, Fail }
    public enum GAResourceFlowType { Undefined, Source, Sink }

    public static class GameAnalytics
    {
        /// <summary>The events sent, in order (not part of the real SDK).</summary>
        public static readonly List<string> Events = new List<string>();

        static void Send(string e)
        {
            Events.Add(e);
            Debug.Log("[GameAnalytics] " + e);
        }

        public static void Initialize() => Send("Initialize");
        public static void NewProgressionEvent(GAProgressionStatus status, string progression01, string progression02) =>
            Send($"Progression {status} {progression01} {progression02}");
        public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId) =>
            Send($"Resource {flowType} {currency} {amount} {itemType} {itemId}");
        public static void NewDesignEvent(string eventName) => Send("Design " + eventName);
        public static void NewDesignEvent(string eventName, float eventValue) => Send($"Design {eventName} {eventValue}");
    }
}
