using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The garage's cars, opening on the selected car. Only the current car's object is active;
/// Next and Prev wrap around.
/// </summary>
public class GarageManager : MonoBehaviour
{
    public static GarageManager Instance;

    public List<CarGaragePosition> cars;

    static bool m_bUpgradeMode;

    int m_NCurrentCar;

    /// <summary>
    /// Upgrade mode holds for the next entry into the garage only; GuiInGarage clears it.
    /// </summary>
    public static bool IsUpgradeMode()
    {
        return m_bUpgradeMode;
    }

    public static void SetUpgradeMode(bool upgradeMode)
    {
        m_bUpgradeMode = upgradeMode;
    }

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        m_NCurrentCar = Mathf.Max(0, cars.FindIndex(car => car.name == PlayerProfile.GetSelectedCar()));
        ShowCurrentCar();
    }

    public CarGaragePosition GetCurrentCar()
    {
        if (cars == null || m_NCurrentCar >= cars.Count)
        {
            return null;
        }
        return cars[m_NCurrentCar];
    }

    public void NextCar()
    {
        if (cars.Count > 0)
        {
            m_NCurrentCar = (m_NCurrentCar + 1) % cars.Count;
            ShowCurrentCar();
        }
    }

    public void PrevCar()
    {
        if (cars.Count > 0)
        {
            m_NCurrentCar = (m_NCurrentCar + cars.Count - 1) % cars.Count;
            ShowCurrentCar();
        }
    }

    void ShowCurrentCar()
    {
        for (int i = 0; i < cars.Count; i++)
        {
            cars[i].gameObject.SetActive(i == m_NCurrentCar);
        }

        if (null != GetCurrentCar())
        {
            GetCurrentCar().SetPlayerName(PlayerProfile.GetPlayerName());
        }
    }
}
