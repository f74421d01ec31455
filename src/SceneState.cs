/// <summary>
/// Settings kept across scenes.
/// </summary>
public static class SceneState
{
    private static bool inverseCamera;

    /// <summary>
    /// The inverse-camera setting; off unless set.
    /// </summary>
    public static bool isInverseCamera()
    {
        return inverseCamera;
    }

    public static void setInverseCamera(bool inverse)
    {
        inverseCamera = inverse;
    }
}
