using UnityEngine;

/// <summary>
/// Holds a per-car surf value for the garage.
/// </summary>
public class CarGaragePosition : MonoBehaviour
{
    public float surf = 0;
	// Use this for initialization
	void Start ()
	{
	
	}
}
