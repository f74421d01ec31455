/// <summary>
/// The road's side limits along x; VehicleControl stops steering outward past them.
/// </summary>
[System.Serializable]
public class Track
{
    public float borderLeft;

    public float borderRight;
}
