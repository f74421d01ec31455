/*
 * Builds every scene by hand from the game's components on empty objects, and registers one
 * builder per scene name with Engine. The garage builder makes the managers and the car entries
 * from GarageCars, finds GuiInGarage's public GameObject, UISprite and UILabel fields by
 * reflection, gives each its own child object, nests them as Panels says, assigns each field and
 * hides what Hidden lists. The race builder fills the car catalogue with player and remote car
 * prefabs, places the traffic and builds GameManager last. Objects whose Awake or Start reads
 * their fields stay inactive until those fields are set.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using VehicleSystem;

/// <summary>
/// The scenes that the engine would load from its scene files: the garage, the three race
/// tracks and the VehicleSystem rig, built from the game's own components. Blank objects stand in
/// for the art.
/// </summary>
public static class Scenes
{
    public const string Garage = "garage";
    public const string Vehicle = "vehicle";

    /// <summary>
    /// Each name loads the same scene through BuildRace. GameManager.GetTrackVariant numbers tracks
    /// from its own list, so the order here does not change those numbers.
    /// </summary>
    public static readonly string[] Tracks = { "road1", "t1", "s" };

    // The garage's cars: name, price and the speed, handling, braking and nitro stats with their
    // maximums, as fractions of the stat bar; then the race car's pack: its engine force and nitro
    // capacity, in line with its speed and nitro stats.
    static readonly object[][] GarageCars =
    {
        new object[] { CarRepository.DefaultCar, 0, 0.5f, 0.8f, 0.4f, 0.7f, 0.5f, 0.9f, 0.3f, 0.6f, 1000f, 30f },
        new object[] { "GT", 3000, 0.6f, 0.9f, 0.5f, 0.8f, 0.4f, 0.8f, 0.4f, 0.7f, 1200f, 40f },
        new object[] { "RS", 9000, 0.7f, 1f, 0.6f, 0.9f, 0.6f, 0.9f, 0.5f, 0.8f, 1400f, 50f },
    };

    // Each overlay or panel of the garage, or widget holding others, and the prefixes of the fields
    // that sit in it: Buy and the price inside the lock, each label inside its button.
    static readonly string[][] Panels =
    {
        new[] { "m_PlayModePanel", "m_PlayMode", "m_BuyCar" },
        new[] { "m_MenuButtonsPanel", "m_OptionsButton", "m_SavedGamesButton", "m_AchievementsButton", "m_LeaderboardsButton" },
        new[] { "m_ElementConfirmationCaptionPanel", "m_ElementConfirmation" },
        new[] { "m_MessagePanel", "m_Message" },
        new[] { "m_QuitPanel", "m_Quit" },
        new[] { "m_FreeCoinPanel", "m_FreeCoinYes", "m_FreeCoinNo" },
        new[] { "m_InstallGamePanel", "m_InstallGameYes", "m_InstallGameNo" },
        new[] { "m_OptionsPanel", "m_Music", "m_MasterVolume", "m_AutoManual", "m_OptionsClose" },
        new[] { "m_SavedGamesPanel", "m_SaveToCloud", "m_LoadFromCloud", "m_SavedGamesClose", "m_LocalCa", "m_CloudCa" },
        new[] { "m_CloudConfirmationPanel", "m_CloudConfirmation" },
        new[] { "m_GameModePanel", "m_GameMode" },
        new[] { "m_TrackSelectionPanel", "m_TrackSelection" },
        new[] { "m_DifficultyPanel", "m_Difficulty" },
        new[] { "m_MultiplayerPanel", "m_QuickMatch", "m_InviteFriend" },
        new[] { "m_WaitingOnlineOpponentPanel", "m_WaitingOnlineOpponent" },
        new[] { "m_LoadingPanel", "m_LoadingProgress" },
        new[] { "m_PlayModeUpgradePanelLock", "m_BuyCar" },
        new[] { "m_NextButton", "m_NextButtonLabel" },
        new[] { "m_BackButton", "m_BackButtonLabel" },
        new[] { "m_PlayModeSpeedUpgradeUp", "m_PlayModeSpeedUpgradeCost" },
        new[] { "m_PlayModeHandlingUpgradeUp", "m_PlayModeHandlingUpgradeCost" },
        new[] { "m_PlayModeBrakingUpgradeUp", "m_PlayModeBrakingUpgradeCost" },
        new[] { "m_PlayModeNitroUpgradeUp", "m_PlayModeNitroUpgradeCost" },
    };

    // Overlays and buttons that the scene holds hidden until the garage shows them.
    static readonly string[] Hidden =
    {
        "m_LoadingPanel", "m_ElementConfirmationCaptionPanel", "m_MessagePanel", "m_QuitPanel", "m_FreeCoinPanel",
        "m_InstallGamePanel", "m_OptionsPanel", "m_SavedGamesPanel", "m_CloudConfirmationPanel", "m_FreeCoinButton",
        "m_InstallGameButton",
    };

    /// <summary>
    /// Must run before Engine.LoadScene, as Program.Main does, so that each scene name has a
    /// builder.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene(Garage, BuildGarage);
        foreach (string track in Tracks)
        {
            Engine.RegisterScene(track, BuildRace);
        }
        Engine.RegisterScene(Vehicle, BuildVehicle);
    }

    /// <summary>
    /// A null parent leaves the object at the scene root.
    /// </summary>
    static GameObject Blank(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        if (null != parent)
        {
            go.transform.parent = parent;
        }
        return go;
    }

    public static void BuildGarage()
    {
        Blank("AudioListener", null).AddComponent<AudioListener>();
        Blank("GooglePlayManager", null).AddComponent<GooglePlayManager>();

        UpgradeManager upgrades = Blank("UpgradeManager", null).AddComponent<UpgradeManager>();
        // One cost per upgrade level, three levels.
        upgrades.levelCosts = new List<int> { 500, 1000, 2000 };

        GarageManager garage = Blank("GarageManager", null).AddComponent<GarageManager>();
        foreach (object[] spec in GarageCars)
        {
            // Each car entry is a child of the GarageManager object, named by spec[0]. The casts
            // unbox exactly, so a price written as a float or a stat written as an int would throw
            // InvalidCastException.
            GameObject car = Blank((string)spec[0], garage.transform);
            CarGaragePosition pos = car.AddComponent<CarGaragePosition>();
            pos.m_NCost = (int)spec[1];
            pos.m_FSpeed = (float)spec[2];
            pos.m_FSpeedMax = (float)spec[3];
            pos.m_FHand = (float)spec[4];
            pos.m_FHandMax = (float)spec[5];
            pos.m_FBrakes = (float)spec[6];
            pos.m_FBrakesMax = (float)spec[7];
            pos.m_FNitro = (float)spec[8];
            pos.m_FNitroMax = (float)spec[9];
            pos.m_LicensePlateLabel = Blank("Plate", car.transform).AddComponent<UILabel>();
            garage.cars.Add(pos);
        }

        // The screen's object is kept inactive while its fields are filled, so that its Awake and
        // Start come after the scene is complete, as when the engine loads a scene.
        GameObject screen = Blank("GuiInGarage", null);
        screen.SetActive(false);
        GuiInGarage gui = screen.AddComponent<GuiInGarage>();
        gui.m_FreecoinUrl = new Uri(Application.persistentDataPath + "/freecoin.txt").AbsoluteUri;
        gui.m_ButtonPressAudio = new AudioClip();

        Dictionary<string, GameObject> objects = new Dictionary<string, GameObject>();
        // GetFields with no binding flags returns only public fields, so only public fields of
        // GuiInGarage get an object.
        FieldInfo[] fields = typeof(GuiInGarage).GetFields();
        foreach (FieldInfo field in fields)
        {
            if (field.FieldType == typeof(GameObject) || field.FieldType == typeof(UISprite) || field.FieldType == typeof(UILabel))
            {
                // The object takes the field's name, so GameObject.Find and the Panels and Hidden
                // tables can reach it by that name.
                objects[field.Name] = Blank(field.Name, screen.transform);
            }
        }
        // Each object whose name starts with one of a row's prefixes moves under the row's
        // container. The container itself is excluded. Later rows win: m_BuyCar first goes under
        // m_PlayModePanel and then under m_PlayModeUpgradePanelLock, which in turn sits in
        // m_PlayModePanel because it starts with m_PlayMode. In the same way
        // m_PlayModeSpeedUpgradeCost ends up inside m_PlayModeSpeedUpgradeUp. Every container name
        // must be a field, or objects[panel[0]] throws KeyNotFoundException.
        foreach (string[] panel in Panels)
        {
            foreach (KeyValuePair<string, GameObject> entry in objects)
            {
                for (int i = 1; i < panel.Length; i++)
                {
                    if (entry.Key != panel[0] && entry.Key.StartsWith(panel[i]))
                    {
                        entry.Value.transform.parent = objects[panel[0]].transform;
                    }
                }
            }
        }
        foreach (FieldInfo field in fields)
        {
            GameObject go;
            if (!objects.TryGetValue(field.Name, out go))
            {
                continue;
            }
            // For m_PlayModeSpeedUpgradeBar this makes m_PlayModeSpeedUpgradeTrack under the bar's
            // current parent. It then moves the bar and m_PlayModeSpeedUpgradeCursor under that
            // track. A bar field needs a field named with every "Bar" replaced by "Cursor", or the
            // lookup throws.
            if (field.Name.EndsWith("UpgradeBar"))
            {
                // A stat bar's width is taken as a share of the track sprite it lies on.
                UISprite track = Blank(field.Name.Replace("Bar", "Track"), go.transform.parent).AddComponent<UISprite>();
                // The track sprite is not in objects, so it gets neither a field nor a
                // GuiEventForwarder.
                track.width = 200;
                go.transform.parent = track.transform;
                objects[field.Name.Replace("Bar", "Cursor")].transform.parent = track.transform;
            }
            if (field.FieldType == typeof(GameObject))
            {
                field.SetValue(gui, go);
            }
            else if (field.FieldType == typeof(UISprite))
            {
                field.SetValue(gui, go.AddComponent<UISprite>());
            }
            else
            {
                field.SetValue(gui, go.AddComponent<UILabel>());
            }
            // Program's press command sends OnPress to the object it finds by name. Every
            // GameObject and UISprite field's object gets the forwarder; no label does.
            if (field.FieldType != typeof(UILabel))
            {
                go.AddComponent<GuiEventForwarder>();
            }
        }
        // Each name must be a field with its own object. Hiding a container also hides everything
        // nested in it. GameObject.Find does not return inactive objects, so press cannot reach
        // these until the garage shows them.
        foreach (string name in Hidden)
        {
            objects[name].SetActive(false);
        }
        screen.SetActive(true);
    }

    public static void BuildRace()
    {
        GameObject cameraObject = Blank("MainCamera", null);
        Camera camera = cameraObject.AddComponent<Camera>();
        // GameManager.Start points this camera's follow at the spawned player car.
        CarCamera chase = cameraObject.AddComponent<CarCamera>();
        chase.distance = 6f;
        chase.height = 1.2f;
        cameraObject.AddComponent<AudioListener>();

        // The catalogue reads its list in Awake, so it wakes once the list is filled.
        GameObject repositoryObject = Blank("CarRepository", null);
        repositoryObject.SetActive(false);
        CarRepository repository = repositoryObject.AddComponent<CarRepository>();
        foreach (object[] spec in GarageCars)
        {
            Roar.CarRep rep = new Roar.CarRep();
            rep.carName = (string)spec[0];
            // spec[10] and spec[11] are the engine force and the nitro capacity that PlayerCar
            // puts into the car's upgrade pack.
            rep.prefab = PlayerCar(rep.carName, (float)spec[10], (float)spec[11]);
            rep.mprefab = RemoteCarPrefab(rep.carName);
            repository.cars.Add(rep);
        }
        repositoryObject.SetActive(true);

        CarRepoMultiplayerAI trafficRepository = Blank("CarRepoMultiplayerAI", null).AddComponent<CarRepoMultiplayerAI>();
        // The traffic catalogue's single prefab is built with the same parts as the placed traffic
        // cars.
        trafficRepository.cars.Add(Traffic(Engine.Prefab("Traffic")));

        // Traffic drives ahead in three lanes, numbered alike on every client.
        for (int i = 0; i < 6; i++)
        {
            GameObject car = Traffic(Blank("Traffic" + i, null));
            // The x value cycles through the lanes -3, 0 and 3, and z puts the cars 30 apart from
            // 40 to 190. For i = 4 that gives x = 0 and z = 160. The cars are numbered 1 to 6.
            car.transform.position = new Vector3(-3f + 3f * (i % 3), 0f, 40f + 30f * i);
            car.GetComponent<CarAI>().setNumber(i + 1);
        }

        GameObject ghost = Blank("Ghost", null);
        ghost.AddComponent<CarRecordPlayer>().ghostParticle = Blank("GhostParticle", ghost.transform);

        // Kept inactive so that Awake, which copies track into GameManager.currentTrack, sees the
        // borders and camera set below. The borders at ±6 lie outside the traffic lanes at ±3.
        GameObject managerObject = Blank("GameManager", null);
        managerObject.SetActive(false);
        GameManager manager = managerObject.AddComponent<GameManager>();
        manager.track.borderLeft = -6f;
        manager.track.borderRight = 6f;
        manager.mainCamera = camera;
        manager.hitEffect = Engine.Prefab("HitEffect");
        managerObject.SetActive(true);
    }

    static GameObject Traffic(GameObject car)
    {
        // A 2 × 1.5 × 4 box centred at 0.75 reaches from the ground up to 1.5. The player car's
        // collider uses the same shape.
        Collider box = car.AddComponent<Collider>();
        box.size = new Vector3(2f, 1.5f, 4f);
        box.center = new Vector3(0f, 0.75f, 0f);
        CarAI ai = car.AddComponent<CarAI>();
        ai.brakeLights = Blank("BrakeLights", car.transform);
        ai.blinkerLeft = Blank("BlinkerLeft", car.transform);
        ai.blinkerRight = Blank("BlinkerRight", car.transform);
        ai.frontLeftWheel = Blank("WheelFL", car.transform).transform;
        ai.frontRightWheel = Blank("WheelFR", car.transform).transform;
        ai.rearLeftWheel = Blank("WheelRL", car.transform).transform;
        ai.rearRightWheel = Blank("WheelRR", car.transform).transform;
        return car;
    }

    static Renderer Body(Transform parent)
    {
        // One fresh material per body. The player car's lights use it as their mat, and the remote
        // car uses it as bodyRender.
        Renderer body = Blank("Body", parent).AddComponent<Renderer>();
        body.materials = new Material[] { new Material() };
        return body;
    }

    static GameObject PlayerCar(string name, float forcePowerRatio, float nitroCapacity)
    {
        GameObject car = Engine.Prefab(name);
        car.layer = 11;
        car.AddComponent<Rigidbody>();
        Collider collider = car.AddComponent<Collider>();
        collider.size = new Vector3(2f, 1.5f, 4f);
        collider.center = new Vector3(0f, 0.75f, 0f);

        // VehicleControl leans the chassis; RoarCar rolls the body on it.
        Transform chassis = Blank("Chassis", car.transform).transform;
        Renderer body = Body(chassis);
        VehicleControl control = car.AddComponent<VehicleControl>();
        control.carBody = chassis;
        // Six gears with falling ratios, from 3.5 down to 0.9, and one equal power per ratio.
        control.gearRatios = new List<float> { 3.5f, 2.5f, 1.8f, 1.4f, 1.1f, 0.9f };
        control.gearPowers = new List<float> { 1f, 1f, 1f, 1f, 1f, 1f };

        RoarCar roar = car.AddComponent<RoarCar>();
        roar.CarBody = body.transform;
        roar.link_collider = collider;
        Transform cabin = Blank("Cabin", car.transform).transform;
        roar.steeringGrip = Blank("SteeringGrip", cabin).transform;
        roar.shiftLever = Blank("ShiftLever", cabin).transform;
        roar.handTransform = Blank("Hand", roar.steeringGrip).transform;
        roar.CarWheelGroup = Blank("Wheels", car.transform);
        roar.CarWheelGroupDrift = Blank("WheelsDrift", car.transform);
        // The drift wheel group and both corpse objects start hidden.
        roar.CarWheelGroupDrift.SetActive(false);
        roar.link_corpse = Blank("Corpse", car.transform);
        roar.link_corpse2 = Blank("Corpse2", car.transform);
        roar.link_corpse.SetActive(false);
        roar.link_corpse2.SetActive(false);
        roar.m_headupAudio = Blank("Headup", car.transform).AddComponent<AudioSource>();
        roar.RPMIndicator = Blank("RpmGauge", cabin).AddComponent<Indicator>();
        roar.KmIndicator = Blank("KmhGauge", cabin).AddComponent<Indicator>();
        roar.VCAudio.audio_eng_1 = Blank("Engine", car.transform).AddComponent<AudioSource>();
        roar.VCAudio.axisAccGain = 1000f;
        roar.VCAudio.axisRevUpRes = 2f;
        roar.VCAudio.axisRevDownRes = 4f;
        roar.VCAudio.axisMin = 1000f;
        roar.VCAudio.axisMax = 7500f;
        roar.VCAudio.low_min_pitch = 0.6f;
        roar.VCAudio.low_max_pitch = 1.8f;
        roar.VCAudio.min_engineVolAdd = 0.3f;
        roar.VCAudio.max_engineVolAdd = 0.8f;
        roar.VCAudio.oppositeRunSE_volume_add = 0.1f;
        roar.VCAudio.minSentitivity = 2f;
        roar.VCAudio.maxSentitivity = 4f;

        // GameManager.Start calls this pack's apply on the car it spawns.
        CarUpgradePack pack = car.AddComponent<CarUpgradePack>();
        pack.carMass = 1200f;
        pack.forcePowerRatio = forcePowerRatio;
        pack.nitroCapacity = nitroCapacity;
        pack.batteryPower = 100f;

        car.AddComponent<CarRecorder>();
        CarG6Behaviour lights = car.AddComponent<CarG6Behaviour>();
        lights.mat = body;
        lights.leftFlare = Blank("FlareLeft", car.transform).AddComponent<LensFlare>();
        lights.rightFlare = Blank("FlareRight", car.transform).AddComponent<LensFlare>();
        return car;
    }

    static GameObject RemoteCarPrefab(string name)
    {
        GameObject car = Engine.Prefab(name);
        // GameManager.OnRoomMessage passes each state message to this component's Receive.
        // Program.Show finds it by type to print the other player's position.
        car.AddComponent<RtmPlayerSync>();
        RemoteCar remote = car.AddComponent<RemoteCar>();
        remote.bodyRender = Body(car.transform);
        remote.轮前左 = Blank("WheelFL", car.transform).transform;
        remote.轮前右 = Blank("WheelFR", car.transform).transform;
        remote.轮后左 = Blank("WheelRL", car.transform).transform;
        remote.轮后右 = Blank("WheelRR", car.transform).transform;
        remote.club = Blank("Club", car.transform).AddComponent<AudioSource>();
        remote.speedBoost = Blank("SpeedBoost", car.transform);
        remote.rank = Blank("Rank", car.transform).AddComponent<UILabel>();
        return car;
    }

    // The VehicleSystem rig, built inactive, then activated: a car on four wheel colliders with its
    // sound, and two cameras (0: the chase camera, 1: the interior one).
    public static void BuildVehicle()
    {
        GameObject root = Blank("Car", null), view = Blank("ChaseCamera", null);
        root.SetActive(false);
        view.SetActive(false);
        // The rigidbody goes on the root so that VehicleController and Program.Show's
        // GetComponent<Rigidbody> find it there.
        root.AddComponent<Rigidbody>().mass = 1000f;
        VehicleController car = root.AddComponent<VehicleController>();
        car.brakeForce = 2000f;
        car.wheel_LF = Wheel("WheelLF", root.transform, -0.8f, 1.3f);
        car.wheel_RF = Wheel("WheelRF", root.transform, 0.8f, 1.3f);
        car.wheel_LR = Wheel("WheelLR", root.transform, -0.8f, -1.3f);
        car.wheel_RR = Wheel("WheelRR", root.transform, 0.8f, -1.3f);
        car.wheel_LF_mesh = Blank("MeshLF", root.transform);
        car.wheel_RF_mesh = Blank("MeshRF", root.transform);
        car.wheel_LR_mesh = Blank("MeshLR", root.transform);
        car.wheel_RR_mesh = Blank("MeshRR", root.transform);
        car.centerOfMass = Blank("CenterOfMass", root.transform).transform;
        car.steeringWheel = Blank("SteeringWheel", root.transform).transform;
        car.speedometerNeedle = Blank("Needle", root.transform);
        car.brakeLights = new[] { Blank("BrakeLightL", root.transform), Blank("BrakeLightR", root.transform) };
        foreach (GameObject light in car.brakeLights)
        {
            // Each brake light gets a red _TintColor with alpha 0.3.
            light.AddComponent<Renderer>().material.SetColor("_TintColor", new Color(1f, 0f, 0f, 0.3f));
        }
        // The interior camera and its listener start disabled, so only the chase view renders and
        // hears. Program.Show prints the first enabled camera, which starts as ChaseCamera.
        Camera inside = Blank("InteriorCamera", root.transform).AddComponent<Camera>();
        inside.enabled = false;
        inside.gameObject.AddComponent<AudioListener>().enabled = false;
        view.AddComponent<AudioListener>();
        // Index 0 is the chase camera and index 1 the interior one.
        car.cameras = new[] { view.AddComponent<Camera>(), inside };

        VehicleSound sound = root.AddComponent<VehicleSound>();
        sound.VehicleControl = car;
        sound.rpmgage = Blank("RpmNeedle", root.transform);
        sound.rpmgage2 = Blank("RpmNeedle2", root.transform);
        sound.averageSpeed = new[] { 0f, 5f, 55f, 105f };
        sound.engineSound = sound.engineActiveSound = sound.wheelspinningSound = new AudioClip();

        VehicleCameraController chase = view.AddComponent<VehicleCameraController>();
        chase.target = root.transform;
        chase.height = 2f;
        // A layer mask with only layer 8 set.
        chase.collisionLayer = 1 << 8;
        root.SetActive(true);
        view.SetActive(true);
    }

    /// <summary>
    /// The wheels sit at x ±0.8 and z ±1.3, left and rear negative. For example, WheelLF is at
    /// (-0.8, 0.35, 1.3). The height equals the 0.35 radius.
    /// </summary>
    static WheelCollider Wheel(string name, Transform car, float x, float z)
    {
        WheelCollider wheel = Blank(name, car).AddComponent<WheelCollider>();
        wheel.transform.localPosition = new Vector3(x, 0.35f, z);
        wheel.radius = 0.35f;
        return wheel;
    }
}
