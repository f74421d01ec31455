using UnityEngine;

/// <summary>
/// Holds a garage car's surf value, price, stats with their maxima, and licence plate.
/// </summary>
public class CarGaragePosition : MonoBehaviour
{
    public float surf = 0;
    public int m_NCost;
    public float m_FSpeed;
    public float m_FSpeedMax;
    public float m_FHand;
    public float m_FHandMax;
    public float m_FBrakes;
    public float m_FBrakesMax;
    public float m_FNitro;
    public float m_FNitroMax;
    public UILabel m_LicensePlateLabel;
	// Use this for initialization
	void Start ()
	{
	
	}

    public void SetPlayerName(string playerName)
    {
        if (null != m_LicensePlateLabel)
        {
            m_LicensePlateLabel.text = playerName;
        }
    }
}
