using UnityEngine;
using System.Collections.Generic;
using Roar;

/// <summary>
/// The saved profile. Each value is kept in PlayerPrefs, encrypted with SecureString; setters
/// write at once and getters read PlayerPrefs on each call.
/// </summary>
public static class PlayerProfile
{
    /// <summary>
    /// The cash returned while no value is stored.
    /// </summary>
    public const int kStartCash = 6000;

    const string kCash = "cash";
    const string kPurchasedCars = "purchasedCars";
    const string kSelectedCar = "selectedCar";
    const string kPlayerName = "playerName";
    const string kMasterVolume = "masterVolume";
    const string kMusicOn = "musicOn";
    const string kFirstLaunch = "firstLaunch";
    const string kCoinEligibilityChecked = "coinEligibilityChecked";
    const string kOnlineWins = "onlineWins";
    const string kGameModeAuto = "gameModeAuto";
    /// <summary>
    /// A prefix: upgrade key "Speed" is stored under "upgrade_Speed".
    /// </summary>
    const string kUpgradeLevel = "upgrade_";

    // The owned-car list handed to callers, and the stored string it was read from.
    static List<string> m_PurchasedCars;
    /// <summary>
    /// GetPurchasedCar reads the list again only when the stored string differs from this one.
    /// </summary>
    static string m_PurchasedCarsSource;

    static string Read(string key)
    {
        // A missing key reads as an empty string, which is handed to decrypt along with the
        // caller's default.
        return PlayerPrefs.GetString(key, string.Empty);
    }

    static int GetInt(string key, int def)
    {
        return SecureString.decrypt(Read(key), def);
    }

    static void SetInt(string key, int val)
    {
        // Writes to PlayerPrefs at once; in this class only Save calls PlayerPrefs.Save.
        PlayerPrefs.SetString(key, SecureString.encrypt(val));
    }

    static bool GetBool(string key, bool def)
    {
        // Any nonzero stored value reads as true; the default is passed on as 1 or 0.
        return GetInt(key, def ? 1 : 0) != 0;
    }

    static void SetBool(string key, bool val)
    {
        SetInt(key, val ? 1 : 0);
    }

    public static int GetCash()
    {
        return GetInt(kCash, kStartCash);
    }

    public static void SetCash(int cash)
    {
        SetInt(kCash, cash);
    }

    public static string GetSelectedCar()
    {
        return SecureString.decrypt(Read(kSelectedCar), CarRepository.DefaultCar);
    }

    public static void SetSelectedCar(string carName)
    {
        PlayerPrefs.SetString(kSelectedCar, SecureString.encrypt(carName));
    }

    public static string GetPlayerName()
    {
        return SecureString.decrypt(Read(kPlayerName), string.Empty);
    }

    public static void SetPlayerName(string playerName)
    {
        PlayerPrefs.SetString(kPlayerName, SecureString.encrypt(playerName));
    }

    public static float GetMasterVolume()
    {
        return SecureString.decrypt(Read(kMasterVolume), 1f);
    }

    public static void SetMasterVolume(float volume)
    {
        PlayerPrefs.SetString(kMasterVolume, SecureString.encrypt(volume));
    }

    public static bool GetMusicOn()
    {
        return GetBool(kMusicOn, true);
    }

    public static void SetMusicOn(bool on)
    {
        SetBool(kMusicOn, on);
    }

    public static bool IsFirstLaunch()
    {
        return GetBool(kFirstLaunch, true);
    }

    public static void SetFirstLaunch(bool first)
    {
        SetBool(kFirstLaunch, first);
    }

    public static bool GetCoinEligibilityChecked()
    {
        return GetBool(kCoinEligibilityChecked, false);
    }

    public static void SetCoinEligibilityChecked(bool isChecked)
    {
        SetBool(kCoinEligibilityChecked, isChecked);
    }

    public static int GetOnlineWins()
    {
        return GetInt(kOnlineWins, 0);
    }

    public static void SetOnlineWins(int wins)
    {
        SetInt(kOnlineWins, wins);
    }

    public static bool GetGameModeAuto()
    {
        return GetBool(kGameModeAuto, true);
    }

    public static void SetGameModeAuto(bool auto)
    {
        SetBool(kGameModeAuto, auto);
    }

    public static int GetUpgradeLevel(string upgradeKey)
    {
        return GetInt(kUpgradeLevel + upgradeKey, 0);
    }

    public static void SetUpgradeLevel(string upgradeKey, int level)
    {
        SetInt(kUpgradeLevel + upgradeKey, level);
    }

    /// <summary>
    /// The owned cars; callers may change the list and then call Save. The default car is owned
    /// at first.
    /// </summary>
    public static List<string> GetPurchasedCar()
    {
        string stored = Read(kPurchasedCars);
        // While storage is unchanged, the same list is handed back, so a caller's edits live in it
        // until Save; if PlayerPrefs changed meanwhile, the list is read again and those edits are
        // lost.
        if (m_PurchasedCars == null || stored != m_PurchasedCarsSource)
        {
            m_PurchasedCars = SecureString.decryptStringList(stored);
            if (m_PurchasedCars.Count == 0)
            {
                // The default car is added in memory only; it reaches storage at the next Save or
                // SetPurchasedCar.
                m_PurchasedCars.Add(CarRepository.DefaultCar);
            }
            m_PurchasedCarsSource = stored;
        }
        return m_PurchasedCars;
    }

    public static void SetPurchasedCar(List<string> cars)
    {
        // The caller's list becomes the cache, so later edits to it show in GetPurchasedCar and
        // are written by Save.
        m_PurchasedCars = cars;
        m_PurchasedCarsSource = SecureString.encrypt(cars);
        PlayerPrefs.SetString(kPurchasedCars, m_PurchasedCarsSource);
    }

    /// <summary>
    /// Writes the owned-car list back and saves PlayerPrefs.
    /// </summary>
    public static void Save()
    {
        // Reads the list again first if storage changed, then writes it and flushes PlayerPrefs to
        // disk.
        SetPurchasedCar(GetPurchasedCar());
        PlayerPrefs.Save();
    }
}
