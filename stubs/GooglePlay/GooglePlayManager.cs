// Stand-in for the game's Google Play Games services manager: sign-in, cloud saved games,
// achievements, leaderboards and real-time rooms. The account is two files under
// Application.persistentDataPath: "gpg_session" (signed in at the end of the last session) and
// "gpg_cloud" (the cloud save). Results come back on the next frame.
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class GooglePlayManager : MonoBehaviour
{
    public static GooglePlayManager Instance;

    public int achievementsShown;
    public int leaderboardsShown;
    public List<string> sentMessages = new List<string>();

    bool m_bAuthenticated;
    bool m_bInRoom;
    int m_NRoomId;

    Action<bool> m_RoomConnected;
    Action m_CloudLoaded;
    Action m_CloudSaved;
    Action m_CloudFailed;
    Action<string> m_MessageReceived;

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    static string AccountFile(string name)
    {
        return Path.Combine(Application.persistentDataPath, name);
    }

    public void AddRoomConnectedListener(Action<bool> listener) { m_RoomConnected += listener; }
    public void RemoveRoomConnectedListener(Action<bool> listener) { m_RoomConnected -= listener; }
    public void AddCloudLoadedListener(Action listener) { m_CloudLoaded += listener; }
    public void RemoveCloudLoadedListener(Action listener) { m_CloudLoaded -= listener; }
    public void AddCloudSavedListener(Action listener) { m_CloudSaved += listener; }
    public void RemoveCloudSavedListener(Action listener) { m_CloudSaved -= listener; }
    public void AddCloudFailedListener(Action listener) { m_CloudFailed += listener; }
    public void RemoveCloudFailedListener(Action listener) { m_CloudFailed -= listener; }
    public void AddMessageReceivedListener(Action<string> listener) { m_MessageReceived += listener; }
    public void RemoveMessageReceivedListener(Action<string> listener) { m_MessageReceived -= listener; }

    public bool IsAuthenticated()
    {
        return m_bAuthenticated;
    }

    public void Connect()
    {
        SetSignedIn(true);
    }

    public void Disconnect()
    {
        SetSignedIn(false);
    }

    /// <summary>
    /// Signs in without asking only when the last session ended signed in.
    /// </summary>
    public void SilentSignIn()
    {
        string session = AccountFile("gpg_session");
        if (File.Exists(session) && File.ReadAllText(session).Trim() == "1")
        {
            m_bAuthenticated = true;
        }
    }

    void SetSignedIn(bool signedIn)
    {
        m_bAuthenticated = signedIn;
        File.WriteAllText(AccountFile("gpg_session"), signedIn ? "1" : "0");
    }

    /// <summary>
    /// Keeps the profile's cash and owned cars in the cloud file, one per line.
    /// </summary>
    public void SaveToCloud()
    {
        if (m_bAuthenticated)
        {
            string[] lines = { PlayerProfile.GetCash().ToString(), string.Join(";", PlayerProfile.GetPurchasedCar().ToArray()) };
            File.WriteAllLines(AccountFile("gpg_cloud"), lines);
        }
        StartCoroutine(Report(m_bAuthenticated ? (Func<Action>)(() => m_CloudSaved) : () => m_CloudFailed));
    }

    /// <summary>
    /// Fills CloudData from the cloud file, an empty one (0 cash, no cars) when the account has none
    /// yet; fails when signed out or the file can't be read.
    /// </summary>
    public void LoadFromCloud()
    {
        string cloud = AccountFile("gpg_cloud");
        int cash = 0;
        string[] lines = File.Exists(cloud) ? File.ReadAllLines(cloud) : new[] { "0", string.Empty };
        bool loaded = m_bAuthenticated && lines.Length > 1 && int.TryParse(lines[0], out cash);
        if (loaded)
        {
            CloudData.Cash = cash;
            CloudData.Cars = new List<string>(lines[1].Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
        }
        StartCoroutine(Report(loaded ? (Func<Action>)(() => m_CloudLoaded) : () => m_CloudFailed));
    }

    IEnumerator Report(Func<Action> listeners)
    {
        yield return null;
        Action callback = listeners();
        if (callback != null)
        {
            callback();
        }
    }

    public void ShowAchievements()
    {
        achievementsShown++;
    }

    public void ShowLeaderboards()
    {
        leaderboardsShown++;
    }

    public static void StartQuickMatch(uint variant)
    {
        if (Instance != null)
        {
            Instance.OpenRoom();
        }
    }

    public static void InviteFriends(uint variant)
    {
        if (Instance != null)
        {
            Instance.OpenRoom();
        }
    }

    /// <summary>
    /// A room opens only when signed in. The result is reported on the next frame, unless the room
    /// was left before.
    /// </summary>
    void OpenRoom()
    {
        m_bInRoom = m_bAuthenticated;
        m_NRoomId++;
        StartCoroutine(ReportRoom(m_NRoomId, m_bInRoom));
    }

    IEnumerator ReportRoom(int roomId, bool connected)
    {
        yield return null;
        if (connected && (roomId != m_NRoomId || !m_bInRoom))
        {
            yield break;
        }
        if (m_RoomConnected != null)
        {
            m_RoomConnected(connected);
        }
    }

    public bool IsInRoom()
    {
        return m_bInRoom;
    }

    public void LeaveRoom()
    {
        m_bInRoom = false;
    }

    public void SendMessageToAll(string message)
    {
        sentMessages.Add(message);
    }

    /// <summary>
    /// For the host: hands the game a message as if the other player had sent it.
    /// </summary>
    public void ReceiveFromOpponent(string message)
    {
        if (m_MessageReceived != null)
        {
            m_MessageReceived(message);
        }
    }
}
