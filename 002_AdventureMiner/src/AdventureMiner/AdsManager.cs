using Selrenor.MobileMonetization;

namespace AdventureMiner
{
    /// <summary>
    /// Shows interstitial ads through the ad SDK.
    /// </summary>
    public class AdsManager
    {
        public static AdsManager Instance { get; } = new AdsManager();

        public void ShowInterstitial(string placement)
        {
            AdvertisingSystem.ShowInterstitial(placement);
        }
    }
}
