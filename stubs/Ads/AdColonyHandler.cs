// Stand-in for the game's AdColony rewarded-video wrapper. A video is available only when the
// environment variable ADCOLONY_READY is 1; a shown one raises V4VCResult(true, "coins", N) with
// N from ADCOLONY_AMOUNT (both read at each call).
using System;

public static class AdColonyHandler
{
    public static event Action<bool, string, int> V4VCResult;

    public static bool isAdAvailable()
    {
        return Environment.GetEnvironmentVariable("ADCOLONY_READY") == "1";
    }

    public static void ShowRewardedVideo()
    {
        if (isAdAvailable() && V4VCResult != null)
        {
            int amount = 0;
            int.TryParse(Environment.GetEnvironmentVariable("ADCOLONY_AMOUNT"), out amount);
            V4VCResult(true, "coins", amount);
        }
    }
}
