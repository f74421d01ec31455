using System.Collections.Generic;

/// <summary>
/// The profile last read from the cloud save; Apply makes it the local profile.
/// </summary>
public static class CloudData
{
    public static int Cash;

    public static List<string> Cars = new List<string>();

    public static int CarCount
    {
        get { return Cars.Count; }
    }

    public static void Apply()
    {
        PlayerProfile.SetCash(Cash);
        PlayerProfile.SetPurchasedCar(new List<string>(Cars));
        PlayerProfile.Save();
    }
}
