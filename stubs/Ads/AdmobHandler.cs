// Stand-in for the game's AdMob interstitial wrapper: a shown interstitial is only counted.
public static class AdmobHandler
{
    public static int shownCount;

    public static void AWakeUp()
    {
    }

    public static void Show()
    {
        shownCount++;
    }
}
