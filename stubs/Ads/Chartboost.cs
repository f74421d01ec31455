// Stand-in for the Chartboost ad service. An interstitial is cached only when the environment
// variable CHARTBOOST_READY is 1 (read at each call); shown ones are counted; no view stays open.
using System;

namespace ChartboostSDK
{
    public class CBLocation
    {
        public static readonly CBLocation HomeScreen = new CBLocation("Home Screen");
        public static readonly CBLocation GameOver = new CBLocation("Game Over");

        readonly string m_Name;

        CBLocation(string name)
        {
            m_Name = name;
        }

        public override string ToString()
        {
            return m_Name;
        }
    }

    public static class Chartboost
    {
        public static int interstitialsShown;

        public static void cacheInterstitial(CBLocation location)
        {
        }

        public static void cacheRewardedVideo(CBLocation location)
        {
        }

        public static bool hasInterstitial(CBLocation location)
        {
            return Environment.GetEnvironmentVariable("CHARTBOOST_READY") == "1";
        }

        public static void showInterstitial(CBLocation location)
        {
            if (hasInterstitial(location))
            {
                interstitialsShown++;
            }
        }

        public static bool isAnyViewVisible()
        {
            return false;
        }
    }
}
