using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sells stat upgrades in levels. An upgrade name is "car_Type_level"; each level costs
/// levelCosts[level - 1] and moves that stat of the car an equal step toward its max, so the
/// last level reaches it.
/// </summary>
public class UpgradeManager : MonoBehaviour
{
    public enum EnUpgradeType
    {
        Speed,
        Handling,
        Braking,
        Nitro
    }

    public static UpgradeManager Instance;

    public List<int> levelCosts;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Each garage car's stats take its saved levels.
    /// </summary>
    void Start()
    {
        if (null != GarageManager.Instance)
        {
            foreach (CarGaragePosition car in GarageManager.Instance.cars)
            {
                foreach (EnUpgradeType type in System.Enum.GetValues(typeof(EnUpgradeType)))
                {
                    int level = PlayerProfile.GetUpgradeLevel(car.name + "_" + type);
                    for (int i = 1; i <= level && i <= levelCosts.Count; i++)
                    {
                        RaiseStat(car, type, i);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Gives the name of the car's next level for this stat; false when it is at the last level.
    /// </summary>
    public bool GetName(string carName, EnUpgradeType type, ref string name)
    {
        int level = PlayerProfile.GetUpgradeLevel(carName + "_" + type);
        if (level >= levelCosts.Count)
        {
            return false;
        }
        name = carName + "_" + type + "_" + (level + 1);
        return true;
    }

    public int GetCost(string name)
    {
        return levelCosts[GetLevel(name) - 1];
    }

    /// <summary>
    /// Charges the level's cost, keeps the level in the profile and raises the car's stat; false
    /// when the cash is short.
    /// </summary>
    public bool BuyLevel(string name, CarGaragePosition car)
    {
        int cost = GetCost(name);
        if (PlayerProfile.GetCash() < cost)
        {
            return false;
        }

        int level = GetLevel(name);
        string upgradeKey = name.Substring(0, name.LastIndexOf('_'));
        PlayerProfile.SetCash(PlayerProfile.GetCash() - cost);
        PlayerProfile.SetUpgradeLevel(upgradeKey, level);

        EnUpgradeType type = (EnUpgradeType)System.Enum.Parse(typeof(EnUpgradeType), upgradeKey.Substring(upgradeKey.LastIndexOf('_') + 1));
        RaiseStat(car, type, level);
        return true;
    }

    static int GetLevel(string name)
    {
        return int.Parse(name.Substring(name.LastIndexOf('_') + 1));
    }

    void RaiseStat(CarGaragePosition car, EnUpgradeType type, int level)
    {
        // Steps left to the max, this one included.
        float steps = levelCosts.Count - level + 1;
        switch (type)
        {
            case EnUpgradeType.Speed:
                car.m_FSpeed += (car.m_FSpeedMax - car.m_FSpeed) / steps;
                break;
            case EnUpgradeType.Handling:
                car.m_FHand += (car.m_FHandMax - car.m_FHand) / steps;
                break;
            case EnUpgradeType.Braking:
                car.m_FBrakes += (car.m_FBrakesMax - car.m_FBrakes) / steps;
                break;
            case EnUpgradeType.Nitro:
                car.m_FNitro += (car.m_FNitroMax - car.m_FNitro) / steps;
                break;
        }
    }
}
