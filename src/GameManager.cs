using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Collections;
using System.Globalization;

/// <summary>
/// Race scene singleton: spawns the player's car, runs the countdown and the race state, reads the
/// player's controls and, in multiplayer, trades the cars' states with the room.
/// </summary>
public class GameManager : MonoBehaviour
{
    public enum AISpeed
    {
        Ready,
        Normal,
        MainRaceEnd
    }

    public enum enGameMode
    {
        Arcade,
        Multiplayer
    }

    private static readonly string[] trackNames = { "s", "t1", "road1" };

    // The mode is chosen in the garage and kept across scenes.
    private static enGameMode gameMode = enGameMode.Arcade;

    public static GameManager instance { get; private set; }

    public static Track currentTrack = new Track();

    public float countdown = 3f;

    public float crashSpeedKmh = 50f;

    // Long enough for CarRecorder to save the best run, one second after the end.
    public float endPause = 3f;

    // The length of a multiplayer race in metres.
    public float finishDistance = 1000f;

    public string garageScene = "garage";

    public GameObject hitEffect;

    public Camera mainCamera;

    public Track track;

    public event Action onGameFailed;

    public event Action onPenalty;

    private AISpeed ai = AISpeed.Ready;
    private float mainRaceStart;
    private float mainRaceTime;
    private int collisions;
    private int sentCollisions;
    private VehicleControl playerControl;
    private RtmPlayerSync remoteCar;

    public RoarCar playerCar { get; private set; }

    public static GameManager getInstance()
    {
        return instance;
    }

    public static void SetGameMode(enGameMode mode)
    {
        gameMode = mode;
    }

    public static enGameMode CurrGameMode()
    {
        return gameMode;
    }

    /// <summary>
    /// One distinct number per track name, 0 for an unknown one.
    /// </summary>
    public static uint GetTrackVariant(string road)
    {
        return (uint)(Array.IndexOf(trackNames, road) + 1);
    }

    void Awake()
    {
        instance = this;
        currentTrack = track;
    }

    void Start()
    {
        playerCar = CarRepository.getInstance().spawnCar(PlayerProfile.GetSelectedCar());
        playerControl = playerCar.GetComponent<VehicleControl>();
        CarUpgradePack pack = playerCar.GetComponent<CarUpgradePack>();
        if (null != pack)
        {
            pack.apply(playerCar);
        }
        if (null != mainCamera && null != mainCamera.GetComponent<CarCamera>())
        {
            mainCamera.GetComponent<CarCamera>().follow = playerCar.transform;
        }
        if (CurrGameMode() == enGameMode.Multiplayer && null != GooglePlayManager.Instance)
        {
            GooglePlayManager.Instance.AddMessageReceivedListener(OnRoomMessage);
            GooglePlayManager.Instance.AddMessageReceivedListener(Roar.TrafficSync.OnMessage);
        }
        playerControl.fillNos();
        StartCoroutine(RaceCountdown());
    }

    void OnDestroy()
    {
        if (null != GooglePlayManager.Instance)
        {
            GooglePlayManager.Instance.RemoveMessageReceivedListener(OnRoomMessage);
            GooglePlayManager.Instance.RemoveMessageReceivedListener(Roar.TrafficSync.OnMessage);
        }
    }

    IEnumerator RaceCountdown()
    {
        yield return new WaitForSeconds(countdown);
        mainRaceStart = Time.time;
        ai = AISpeed.Normal;
    }

    /// <summary>
    /// The pedals are one-frame inputs on RoarCar, so they are pressed again every frame.
    /// </summary>
    void Update()
    {
        if (null == playerCar)
        {
            return;
        }
        float vertical = Input.GetAxis("Vertical");
        if (vertical > 0f)
        {
            playerCar.PressAccel();
        }
        else if (vertical < 0f)
        {
            playerCar.PressBrake();
        }
        playerCar.Steering = Input.GetAxis("Horizontal");
        playerControl.setNitro(Input.GetButton("Fire1") ? 1f : 0f);
        if (Input.GetButton("Jump"))
        {
            playerCar.PressHandBrake();
        }
        if (Input.GetKeyDown(KeyCode.E))
        {
            playerCar.ShiftUp();
        }
        if (Input.GetKeyDown(KeyCode.Q))
        {
            playerCar.ShiftDown();
        }
    }

    /// <summary>
    /// In multiplayer the race ends at finishDistance, and each step sends
    /// "state;carName;x;y;z;crash;club;boost;handle", with club set when a
    /// collision was counted since the last step and handle the front wheels' angle in degrees,
    /// right positive.
    /// </summary>
    void FixedUpdate()
    {
        if (CurrGameMode() != enGameMode.Multiplayer || null == playerCar || null == GooglePlayManager.Instance)
        {
            return;
        }
        if (ai == AISpeed.Normal && playerCar.Distance >= finishDistance)
        {
            EndRace();
        }
        Vector3 pos = playerCar.transform.position;
        bool boost = playerControl.getNitro() > 0f && playerControl.getNosFuel() > 0f;
        GooglePlayManager.Instance.SendMessageToAll(string.Format(CultureInfo.InvariantCulture,
            "state;{0};{1};{2};{3};{4};{5};{6};{7}", playerCar.name, pos.x, pos.y, pos.z,
            playerCar.IsBraking ? 1 : 0, collisions != sentCollisions ? 1 : 0, boost ? 1 : 0, -playerCar.SteeringWheelAngle));
        sentCollisions = collisions;
    }

    /// <summary>
    /// The other player's first state message spawns their car; each one is handed to its sync.
    /// </summary>
    void OnRoomMessage(string message)
    {
        string[] fields = message.Split(';');
        if (fields.Length != 9 || fields[0] != "state")
        {
            return;
        }
        if (null == remoteCar)
        {
            remoteCar = CarRepository.getInstance().spawnMCar(fields[1]);
        }
        if (null != remoteCar)
        {
            remoteCar.Receive(fields);
        }
    }

    /// <summary>
    /// The race ends now; a multiplayer first place among two or more counts as an online win.
    /// </summary>
    void EndRace()
    {
        ai = AISpeed.MainRaceEnd;
        mainRaceTime = Time.time;
        if (CurrGameMode() == enGameMode.Multiplayer && null != GooglePlayManager.Instance)
        {
            string[] rank = _02_传送带.Standings.GetRank().Split('/');
            if (rank[0] == "1" && int.Parse(rank[1]) > 1)
            {
                PlayerProfile.SetOnlineWins(PlayerProfile.GetOnlineWins() + 1);
            }
        }
        StartCoroutine(BackToGarage());
    }

    /// <summary>
    /// After the pause the multiplayer room is left; then the garage opens.
    /// </summary>
    IEnumerator BackToGarage()
    {
        yield return new WaitForSeconds(endPause);
        if (CurrGameMode() == enGameMode.Multiplayer && null != GooglePlayManager.Instance)
        {
            GooglePlayManager.Instance.LeaveRoom();
        }
        SceneManager.LoadSceneAsync(garageScene);
    }

    public AISpeed getAI()
    {
        return ai;
    }

    public Camera getMainCamera()
    {
        return mainCamera;
    }

    public float crashSpeed()
    {
        return crashSpeedKmh;
    }

    public void showHitEffect(Vector3 pos)
    {
        if (null != hitEffect)
        {
            GameObject effect = Instantiate(hitEffect);
            effect.transform.position = pos;
        }
    }

    public float getDistance()
    {
        return playerCar.Distance;
    }

    public float getMainRaceStart()
    {
        return mainRaceStart;
    }

    /// <summary>
    /// The time the race ended.
    /// </summary>
    public float getMainRaceTime()
    {
        return mainRaceTime;
    }

    public void addCollision()
    {
        collisions++;
    }

    /// <summary>
    /// A hard hit ends the race and fails it, and the garage then opens in upgrade mode; a soft one
    /// is a penalty.
    /// </summary>
    public void trafficHit(bool hard)
    {
        if (hard)
        {
            if (ai != AISpeed.MainRaceEnd)
            {
                GarageManager.SetUpgradeMode(true);
                EndRace();
            }
            if (null != onGameFailed)
            {
                onGameFailed();
            }
        }
        else if (null != onPenalty)
        {
            onPenalty();
        }
    }
}
