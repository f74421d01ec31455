using UnityEngine;

/// <summary>
/// Dashboard gauge; RoarCar writes the value it shows.
/// </summary>
public class Indicator : MonoBehaviour
{
    public float curValue;
}
