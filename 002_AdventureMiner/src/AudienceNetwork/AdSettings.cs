/*
 * Provides a static method that takes an advertiser-tracking flag; calling it changes no state.
 */
using System.Runtime.CompilerServices;

namespace AudienceNetwork
{
    public static class AdSettings
    {
        public static void SetAdvertiserTrackingEnabled(bool advertiserTrackingEnabled)
        {
        
        }
    }
}
