using UnityEngine;

/// <summary>
/// Holds a garage car's surf value, price, stats with their maxima, and licence plate.
/// </summary>
public class CarGaragePosition : MonoBehaviour
{
    public float surf = 0;
    public int m_NCost;
    public float m_FSpeed, m_FSpeedMax, m_FHand, m_FHandMax, m_FBrakes, m_FBrakesMax, m_FNitro, m_FNitroMax;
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
