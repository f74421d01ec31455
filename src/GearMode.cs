/// <summary>
/// The gearbox setting chosen in the garage's options.
/// </summary>
public static class GearMode
{
    public static bool IsAutomatic()
    {
        return PlayerProfile.GetGameModeAuto();
    }
}
