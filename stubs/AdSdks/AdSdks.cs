// Stand-ins for the ad SDKs (services, not rebuilt): Selrenor MobileMonetization, NorvoVikUnity's ads
// extensions and EasyAds. They show nothing and report at once: an interstitial counts as loaded and
// shown; removing ads is a purchase, and it answers unpaid.
using System;
using System.Collections.Generic;

namespace Selrenor.MobileMonetization
{
    public static class AdvertisingSystem
    {
        /// <summary>The interstitials shown, by placement (not part of the real SDK).</summary>
        public static readonly List<string> Shown = new List<string>();

        public static bool IsInterstitialLoaded(string adNetwork) => true;

        /// <summary>Whether a rewarded video is there to show; a host or test may say no (not part of the real SDK).</summary>
        public static bool RewardedAvailable = true;

        public static bool IsRewardedLoaded(string adNetwork) => RewardedAvailable;

        /// <summary>Shows nothing; the video counts as watched at once.</summary>
        public static void ShowRewarded(string placement, Action<bool> onFinished)
        {
            Shown.Add("rewarded " + placement);
            UnityEngine.Debug.Log("[Ads] rewarded " + placement);
            onFinished(true);
        }

        public static void ShowInterstitial(string placement)
        {
            Shown.Add(placement);
            UnityEngine.Debug.Log("[Ads] interstitial " + placement);
        }
    }
}

namespace Selrenor.MobileMonetization.Scripts.Data
{
    /// <summary>Marker: the scripts only import this namespace.</summary>
    public static class ImportedNamespace { }
}

namespace NorvoVikUnity.Scripts.AdsExtensions.CoreUnity
{
    /// <summary>A rewarded-video placement: its id and whether it can play.</summary>
    public class RewardedVideoAdPlacement
    {
        public static readonly List<RewardedVideoAdPlacement> placements = new List<RewardedVideoAdPlacement>();
        public string id = "";
        public bool isPlayable;
    }
}

public class EasyAds
{
    public static EasyAds Instance { get; } = new EasyAds();

    /// <summary>Runs the action once ads are bought away; unpaid here, so it never runs.</summary>
    public void RemoveAds(Action onAdsRemoved) { }
}
