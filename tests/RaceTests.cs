/*
 * Exercises a single-player race: spawning the selected car and its camera, the countdown,
 * automatic and manual gears, and traffic braking for obstacles. It also covers soft and hard
 * hits, the crash and finish flow back to the garage, the best-run ghost file, the chase camera,
 * lights, RoarCar extras, nitro and the car catalogues. Helpers park a traffic car, step frames
 * until a condition holds, and crash after the countdown. Most tests start with StartRace and
 * drive through Input commands, so about 3 seconds must pass before gas has any effect.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class RaceTests : GameTest
{
    /// <summary>
    /// Traffic car n (1 and 4 drive in the player's lane) put at z, driving at no more than speed.
    /// </summary>
    static CarAI Traffic(int n, float z, float speed)
    {
        CarAI car = GameObject.Find("Traffic" + n).GetComponent<CarAI>();
        car.maxSpeed = speed;
        // Keeps the car's own x so it stays in its lane; only z and the speed cap change.
        car.transform.position = new Vector3(car.transform.position.x, 0f, z);
        return car;
    }

    static void RunUntil(Func<bool> done)
    {
        // Steps one frame at a time, for at most 900 frames, and stops as soon as the condition
        // holds.
        for (int i = 0; i < 900 && !done(); i++)
        {
            Engine.RunFrames(1);
        }
        // Checked again after the loop, so running out of frames fails the test instead of
        // passing.
        Assert.True(done());
    }

    /// <summary>
    /// After the countdown, full gas into traffic parked at z: the hard hit ends the race, and the
    /// run is saved a second later.
    /// </summary>
    static void Crash(float z)
    {
        // Waits out the countdown, before which gas is ignored.
        Input("wait 3");
        Traffic(1, z, 0f);
        Input("axis Vertical 1");
        // Traffic1 stopped in the player's lane makes the hit a hard one, which sets MainRaceEnd.
        RunUntil(() => GameManager.instance.getAI() == GameManager.AISpeed.MainRaceEnd);
        Input("wait 1.1");
    }

    [Fact]
    public void StartSpawnsSelectedCarWithItsPackFollowedByCameraAfterCountdown()
    {
        PlayerProfile.SetSelectedCar("GT");
        RoarCar car = StartRace();
        VehicleControl control = car.GetComponent<VehicleControl>();
        Assert.Equal("GT", car.name);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<RoarCar>());
        Assert.Equal(40f, control.maxNos);
        Assert.Equal(40f, control.getNosFuel());
        Assert.Equal(1200f, car.vehicleMass);
        Assert.Equal(1200f, control.accelForce);
        Assert.Same(car.transform, GameManager.instance.getMainCamera().GetComponent<CarCamera>().follow);
        // Gas held during the countdown is ignored: at 2.9 seconds the state is still Ready, the
        // running time is 0 and the car is at z 0.
        Input("axis Vertical 1");
        Input("wait 2.9");
        Assert.Equal(GameManager.AISpeed.Ready, GameManager.instance.getAI());
        Assert.Equal(0f, car.RunningTime);
        Assert.Equal(0f, car.transform.position.z);
        // By 3.1 seconds the race is Normal and the clock started less than 0.2 seconds ago.
        Input("wait 0.2");
        Assert.Equal(GameManager.AISpeed.Normal, GameManager.instance.getAI());
        float start = car.RunningTime;
        Assert.InRange(start, 0f, 0.2f);
        Input("wait 1");
        // From then on, running time advances one for one with game time.
        Assert.Equal(start + 1f, car.RunningTime, 3);
        Assert.True(car.transform.position.z > 2f);
        // A car spawned and turned 90 degrees has its body follow that yaw within 1 degree after
        // two frames.
        RoarCar turned = CarRepository.getInstance().spawnCar("G6");
        turned.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        Engine.RunFrames(2);
        Assert.Equal(90f, turned.CarBody.eulerAngles.y, 1f);
    }

    /// <summary>
    /// Without gas the car keeps minSpeed; then gas, hand brake, brake, and steering to the border.
    /// </summary>
    [Fact]
    public void DrivingWithAutomaticGears()
    {
        RoarCar car = StartRace();
        AudioSource engine = car.VCAudio.audio_eng_1;
        Input("wait 3.5");
        // Without gas the car holds its minSpeed of 8.
        Assert.Equal(8f, car.Speed, 3);
        float pitch = engine.pitch, volume = engine.volume;
        int rpm = car.RPM;
        Input("axis Vertical 1");
        bool lever = false;
        // The |= latches whether the hand ever sat on the shift lever during the upshifts. The
        // loop ends only once that has happened and gear 3 is reached.
        RunUntil(() => (lever |= car.handTransform.parent == car.shiftLever) && car.Gear == 3);
        Assert.True(car.Kmh > 60f);
        Assert.True(car.RPM > rpm);
        Assert.True(engine.isPlaying);
        Assert.True(engine.pitch > pitch);
        Assert.True(engine.volume > volume);
        Assert.Equal(car.RPM, car.RPMIndicator.curValue);
        Assert.Equal(car.Kmh, car.KmIndicator.curValue);
        Assert.Equal(car.transform.position.z, car.Distance, 2);
        // No monitor blink has started before any braking.
        Assert.Equal(0f, car.MonitorBlinkTime);
        float speed = car.Speed;
        pitch = engine.pitch;
        Input("axis Vertical 0");
        // Jump is the hand brake: within 0.3 seconds the speed drops by more than 5.
        Input("axis Jump 1");
        Input("wait 0.3");
        Assert.True(car.Speed < speed - 5f);
        Input("axis Jump 0");
        // A second of full brake falls to gear 1 at a speed of 5 to 8 and a lower pitch. It also
        // starts a monitor blink of 1.5 to 2.5 seconds.
        Input("axis Vertical -1");
        Input("wait 1");
        Assert.Equal(1, car.Gear);
        Assert.InRange(car.Speed, 5f, 8f);
        Assert.True(engine.pitch < pitch);
        Assert.InRange(car.MonitorBlinkTime, 1.5f, 2.5f);
        Input("axis Vertical 0");
        // Full right gives a steering wheel angle of -45 and a WheelSteer of 1.
        Input("axis Horizontal 1");
        Input("wait 0.5");
        Assert.Equal(-45f, car.SteeringWheelAngle);
        Assert.Equal(1f, car.WheelSteer);
        Assert.True(car.transform.position.x > 0.5f);
        // Eight more seconds of steering leave x between 5.5 and 6.5: the car stops at the road
        // border.
        Input("wait 8");
        Assert.InRange(car.transform.position.x, 5.5f, 6.5f);
    }

    [Fact]
    public void ManualGearsShiftByKeysWithTheHandFirst()
    {
        // In manual mode the car stays in gear 1 at 6000 to 6600 RPM instead of shifting up.
        PlayerProfile.SetGameModeAuto(false);
        RoarCar car = StartRace();
        Input("wait 3");
        Input("axis Vertical 1");
        Input("wait 2");
        Assert.Equal(1, car.Gear);
        Assert.InRange(car.RPM, 6000, 6600);
        // On E the hand moves to the lever first, and the gear changes only within the next 0.5
        // seconds.
        Input("key E");
        Assert.Same(car.shiftLever, car.handTransform.parent);
        Assert.Equal(1, car.Gear);
        Input("wait 0.5");
        Assert.Equal(2, car.Gear);
        Input("key Q");
        Input("wait 0.2");
        Assert.Equal(1, car.Gear);
        // Q in gear 1 keeps gear 1, and after 1.5 seconds the hand is back on the steering grip.
        Input("key Q");
        Input("wait 1.5");
        Assert.Equal(1, car.Gear);
        Assert.Same(car.steeringGrip, car.handTransform.parent);
    }

    [Fact]
    public void TrafficBrakesForWhatIsAheadAndSpeedsUpAgain()
    {
        StartRace();
        CarAI car = GameObject.Find("Traffic0").GetComponent<CarAI>();
        float z = car.transform.position.z;
        // A 2×2×2 box, 30 ahead at x -3, stands in Traffic0's way.
        GameObject block = new GameObject("Block");
        Collider box = block.AddComponent<Collider>();
        box.size = new Vector3(2f, 2f, 2f);
        box.center = Vector3.up;
        block.transform.position = new Vector3(-3f, 0f, z + 30f);
        Input("wait 0.3");
        // Traffic0 cruises at 10, so 0.3 seconds cover the 3 units checked next.
        Assert.Equal(10f, car.getSpeed(), 1);
        Assert.Equal(z + 3f, car.transform.position.z, 0);
        Assert.False(car.brakeLights.activeSelf);
        Input("wait 2.5");
        // It stops 14 to 21 short of the block with its brake lights on.
        Assert.Equal(0f, car.getSpeed());
        Assert.True(car.brakeLights.activeSelf);
        Assert.InRange(block.transform.position.z - car.transform.position.z, 14f, 21f);
        // With the block gone it speeds back up to 10 and the brake lights go off.
        block.SetActive(false);
        Input("wait 4");
        Assert.Equal(10f, car.getSpeed(), 1);
        Assert.False(car.brakeLights.activeSelf);
    }

    /// <summary>
    /// Soft: a penalty, adding the open time at 50 km/h and over once; hard: the race ends and
    /// adds the rest.
    /// </summary>
    [Fact]
    public void HitTrafficShakesBlinksAndVanishesAndAHardHitEndsTheRace()
    {
        RoarCar car = StartRace();
        int penalties = 0, failures = 0;
        GameManager.instance.onPenalty += () => penalties++;
        GameManager.instance.onGameFailed += () => failures++;
        Input("wait 3");
        // Traffic1, slow at 15, gives the soft hit, and Traffic4, parked at 80, gives the hard
        // one; both are in the player's lane.
        CarAI slow = Traffic(1, 15f, 5f);
        CarAI parked = Traffic(4, 80f, 0f);
        Input("axis Vertical 1");
        RunUntil(() => car.Kmh >= 50f);
        // Records when 50 km/h was first reached. The blink time later ends equal to the race time
        // counted from this point.
        float fast = Time.time;
        RunUntil(() => penalties > 0);
        Engine.RunFrames(2);
        // The soft hit costs a penalty but the race goes on: the car blinks, the hit car tilts and
        // blinks left, and a HitEffect clone appears.
        Assert.Equal(0, failures);
        Assert.Equal(GameManager.AISpeed.Normal, GameManager.instance.getAI());
        Assert.True(car.MonitorBlinkTime > 0f);
        Assert.NotEqual(0f, slow.transform.localEulerAngles.x);
        Assert.True(slow.blinkerLeft.activeSelf);
        Assert.True(Shown("HitEffect(Clone)"));
        RunUntil(() => failures > 0);
        // The hard hit ends the race and removes the parked car. The slow car remains until the
        // 2-second wait below.
        Assert.Equal(GameManager.AISpeed.MainRaceEnd, GameManager.instance.getAI());
        Assert.False(parked.gameObject.activeSelf);
        Assert.True(slow.gameObject.activeSelf);
        Assert.False(car.VCAudio.audio_eng_1.enabled);
        // After the race ends, position and running time stay frozen.
        float z = car.transform.position.z, time = car.RunningTime;
        Input("wait 2");
        Assert.Equal(GameManager.instance.getMainRaceTime() - fast, car.MonitorBlinkTime, 0.05f);
        Assert.Equal(z, car.transform.position.z);
        Assert.Equal(time, car.RunningTime);
        Assert.False(slow.gameObject.activeSelf);
        // The hard hit raised no second penalty.
        Assert.Equal(1, penalties);
    }

    /// <summary>
    /// A pause after a crash, the garage opens in upgrade mode (no interstitial); a multiplayer
    /// race ends at its finish, where a first place of two adds one online win and second none,
    /// the room is left and the garage opens outside upgrade mode (one interstitial).
    /// </summary>
    [Fact]
    public void CrashOpensTheGarageInUpgradeModeAndTheMultiplayerFinishCountsAnOnlineWin()
    {
        OpenGarage();
        int ads = Interstitials();
        StartRace();
        Crash(40f);
        // After the crash the player stays on road1 for a while. Two more seconds open the garage
        // with no interstitial and no online win.
        Assert.Equal("road1", Application.loadedLevelName);
        Input("wait 2");
        Assert.Equal(Scenes.Garage, Application.loadedLevelName);
        Assert.Equal(ads, Interstitials());
        Assert.Equal(0, PlayerProfile.GetOnlineWins());

        GooglePlayManager room = GooglePlayManager.Instance;
        room.Connect();
        // An opponent at -10 is behind, so the player finishes first and gains one win. At 5000
        // the player is second, so the count stays at 1.
        foreach (float other in new[] { -10f, 5000f })
        {
            GameManager.SetGameMode(GameManager.enGameMode.Multiplayer);
            GooglePlayManager.StartQuickMatch(0);
            StartRace();
            room.ReceiveFromOpponent("state;GT;0;0;" + other + ";0;0;0;0");
            Input("axis Vertical 1");
            // Fifteen seconds of gas do not yet reach the finish distance.
            Input("wait 15");
            Assert.Equal(GameManager.AISpeed.Normal, GameManager.instance.getAI());
            RunUntil(() => GameManager.instance.getAI() == GameManager.AISpeed.MainRaceEnd);
            Assert.True(GameManager.instance.getDistance() >= GameManager.instance.finishDistance);
            Assert.Equal(1, PlayerProfile.GetOnlineWins());
            // The room is kept for about 3 seconds after the finish. By 3.1 seconds it is left,
            // the garage is loaded and one interstitial is shown.
            Input("wait 2.9");
            Assert.True(room.IsInRoom());
            ads = Interstitials();
            Input("wait 0.2");
            Assert.Equal(Scenes.Garage, Application.loadedLevelName);
            Assert.False(room.IsInRoom());
            Assert.Equal(ads + 1, Interstitials());
        }
    }

    [Fact]
    public void BestRunIsSavedAndReplayedAsAGhostAheadOfThePlayer()
    {
        string file = Path.Combine(dataPath, "best_road1");
        RoarCar car = StartRace();
        Assert.False(Shown("Ghost"));
        Crash(40f);
        float best = car.Distance;
        // The first run is the best so far: its distance over 30 and car G6 are saved.
        Assert.True(best > 30f);
        Assert.Equal(best, PlayerPrefs.GetFloat("bestdistance_road1"));
        Assert.Equal("G6", PlayerPrefs.GetString("bestcar_road1"));
        byte[] saved = File.ReadAllBytes(file);
        car = StartRace();
        CarRecordPlayer ghost = UnityEngine.Object.FindObjectOfType<CarRecordPlayer>();
        Assert.False(ghost.ghostParticle.activeSelf);
        // On this shorter run the ghost replays the best run 0.1 to 1 ahead of the player, with
        // its particle turned on. The shorter run overwrites neither the stored distance nor the
        // file bytes.
        Crash(25f);
        Assert.True(ghost.ghostParticle.activeSelf);
        Assert.InRange(ghost.transform.position.z - car.transform.position.z, 0.1f, 1f);
        Assert.Equal(best, PlayerPrefs.GetFloat("bestdistance_road1"));
        Assert.Equal(saved, File.ReadAllBytes(file));
    }

    /// <summary>
    /// A short or corrupt best-run file: no ghost; a stored best without its file: rewritten.
    /// </summary>
    [Fact]
    public void GhostNeedsAValidFileAndAMissingFileIsRewritten()
    {
        string file = Path.Combine(dataPath, "best_road1");
        // Three bytes are too short for a ghost.
        File.WriteAllBytes(file, new byte[3]);
        StartRace();
        Assert.False(Shown("Ghost"));
        // A 36-byte file written as here is also rejected.
        byte[] data = new byte[4 + 32];
        data[0] = 2;
        File.WriteAllBytes(file, data);
        StartRace();
        Assert.False(Shown("Ghost"));
        File.Delete(file);
        // The stored best of 1000 is above this run, yet the missing file is written again.
        PlayerPrefs.SetFloat("bestdistance_road1", 1000f);
        Crash(25f);
        Assert.True(File.Exists(file));
    }

    [Fact]
    public void ChaseCameraFollowsWithDampedYawAndHeightInItsBand()
    {
        RoarCar car = StartRace();
        Transform cam = GameManager.instance.getMainCamera().transform;
        Input("wait 1");
        // After a second the camera sits 6 behind horizontally and 1.14 to 1.34 above.
        Assert.Equal(new Vector3(0f, 0f, -6f), cam.position - new Vector3(0f, cam.position.y, 0f));
        Assert.InRange(cam.position.y, 1.14f, 1.34f);
        car.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        // Turning the car 90 degrees leaves the camera partway around after one frame, with x
        // between -5.9 and -0.1. After 0.5 seconds it is fully 6 back along -x.
        Engine.RunFrames(1);
        Assert.InRange(cam.position.x, -5.9f, -0.1f);
        Input("wait 0.5");
        Assert.Equal(new Vector3(-6f, 0f, 0f), cam.position - new Vector3(0f, cam.position.y, 0f));
        car.transform.position = new Vector3(0f, 5f, 0f);
        Engine.RunFrames(1);
        // Height follows the car within the band in a single frame: car y 5 gives 5 + 1.14 = 6.14,
        // and car y -5 gives -5 + 1.34 = -3.66.
        Assert.Equal(6.14f, cam.position.y, 3);
        car.transform.position = new Vector3(0f, -5f, 0f);
        Engine.RunFrames(1);
        Assert.Equal(-3.66f, cam.position.y, 3);
    }

    [Fact]
    public void CarLightsFollowSpeedCameraDistanceAndBattery()
    {
        RoarCar car = StartRace();
        CarG6Behaviour lights = car.GetComponent<CarG6Behaviour>();
        VehicleControl control = car.GetComponent<VehicleControl>();
        Material body = lights.mat.materials[0];
        float sqr = (GameManager.instance.getMainCamera().transform.position - car.transform.position).sqrMagnitude;
        // The body intensity is 3 and the left flare's brightness is 15 over the squared camera
        // distance; the right flare is red.
        Assert.Equal(3f, body.GetFloat("_Intensity"));
        Assert.Equal(15f / sqr, lights.leftFlare.brightness, 4);
        Assert.Equal(Color.red, lights.rightFlare.color);
        // A battery_max of -1 plus a syncPosition call sets the intensity to 0 and the brightness
        // to 1 over the squared distance, and turns the right flare white.
        control.battery_max = -1f;
        control.syncPosition(0f, 0f, 0f);
        Input("wait 0.1");
        sqr = (GameManager.instance.getMainCamera().transform.position - car.transform.position).sqrMagnitude;
        Assert.Equal(0f, body.GetFloat("_Intensity"));
        Assert.Equal(1f / sqr, lights.rightFlare.brightness, 4);
        Assert.Equal(Color.white, lights.rightFlare.color);
    }

    [Fact]
    public void RoarCarRespawnFreeRunLabelsLampAutopilotAndRetry()
    {
        RoarCar car = StartRace();
        car.AIOff();
        // AIOff leaves both corpse links active.
        Assert.True(car.link_corpse.activeSelf && car.link_corpse2.activeSelf);
        car.namePanel = new GameObject("NamePanel");
        car.namePanel.SetActive(false);
        car.playerNameLabel = car.namePanel.AddComponent<UILabel>();
        car.scoreLabel = new GameObject("Score").AddComponent<UILabel>();
        car.SetNamePanel("Ann");
        car.SetScoreLabel("12");
        Assert.True(car.namePanel.activeSelf);
        Assert.Equal("Ann", car.playerNameLabel.text);
        Assert.Equal("12", car.scoreLabel.text);
        car.unityChan = new GameObject("UnityChan").AddComponent<Camera>();
        car.SetInverseUnityChanPosition(true);
        // Passing true sets culling mask bits 0, 8, 9, 10, 12 and 15; passing false clears the
        // mask to 0.
        Assert.Equal(1 | 1 << 8 | 1 << 9 | 1 << 10 | 1 << 12 | 1 << 15, car.unityChan.cullingMask);
        car.SetInverseUnityChanPosition(false);
        Assert.Equal(0, car.unityChan.cullingMask);
        // The back lamp lights with its audio and is off again within 0.5 seconds.
        car.BlinkBackRedLamp();
        Assert.True(car.IsBackLampOn && car.m_headupAudio.isPlaying);
        Input("wait 0.5");
        Assert.False(car.IsBackLampOn);

        Input("wait 2.5");
        // FreeRun swaps the wheel groups and makes the body kinematic. Steering then takes the car
        // past x 7, beyond the border of about 6 seen while driving normally.
        car.FreeRun();
        Assert.False(car.CarWheelGroup.activeSelf);
        Assert.True(car.CarWheelGroupDrift.activeSelf);
        Assert.True(car.GetComponent<Rigidbody>().isKinematic);
        Input("axis Horizontal 1");
        RunUntil(() => car.transform.position.x > 7f);
        Input("axis Horizontal 0");

        Renderer body = car.CarBody.GetComponent<Renderer>();
        car.SetUnityChanTeleport(8f, 100f);
        // The second teleport call does not replace the first: the car ends at x 8 and z 100 to
        // 102.
        car.SetUnityChanTeleport(0f, 200f);
        Assert.False(car.link_collider.enabled);
        Input("wait 0.1");
        Assert.Equal(8f, car.transform.position.x, 0);
        Assert.InRange(car.transform.position.z, 100f, 102f);
        // Over 90 frames the body renderer is off at least once. The collider stays off until a
        // second later, when both are back on.
        bool blinked = false;
        for (int i = 0; i < 90; i++)
        {
            Engine.RunFrames(1);
            blinked |= !body.enabled;
        }
        Assert.True(blinked);
        Assert.False(car.link_collider.enabled);
        Input("wait 1");
        Assert.True(car.link_collider.enabled && body.enabled);

        // The autopilot passes 45 km/h within a second, and ReTrySetting resets the car to gear 1
        // at speed 8.
        car.SetUnityChanAutoPilot();
        Input("wait 1");
        Assert.True(car.Kmh > 45f);
        car.ReTrySetting();
        Assert.Equal(1, car.Gear);
        Assert.Equal(8f, car.Speed);
    }

    [Fact]
    public void NitroMatchSpeedAndSyncPosition()
    {
        RoarCar car = StartRace();
        VehicleControl control = car.GetComponent<VehicleControl>();
        Input("wait 3");
        float speed = car.Speed;
        Input("axis Vertical 1");
        Input("wait 0.3");
        // The gain from 0.3 seconds of gas without nitro, the baseline for the ratio checked
        // below.
        float plain = car.Speed - speed;
        Input("axis Vertical -1");
        Input("wait 0.5");
        Assert.Equal(30f, control.getNosFuel());
        speed = car.Speed;
        // Fire1 sets nitro to 1 at once. The same gas then gains 1.6 to 2.1 times as much and
        // burns fuel from 30 down to 25–27.
        Input("axis Fire1 1");
        Assert.Equal(1f, control.getNitro());
        Input("axis Vertical 1");
        Input("wait 0.3");
        Assert.InRange((car.Speed - speed) / plain, 1.6f, 2.1f);
        Assert.InRange(control.getNosFuel(), 25f, 27f);
        Input("axis Vertical 0");
        Input("axis Fire1 0");
        Assert.Equal(0f, control.getNitro());
        // nosup refills toward 30: the first call reaches 29 to 30, and the second caps the fuel
        // at exactly 30.
        control.nosup();
        Assert.InRange(control.getNosFuel(), 29f, 30f);
        control.nosup();
        Assert.Equal(30f, control.getNosFuel());

        control.syncPosition(3f, 50f, 90f);
        // The second syncPosition call does not override the first: the car ends at x 3, z 50 to
        // 52, and 90 km/h in gear 3.
        control.syncPosition(-3f, 90f, 30f);
        Input("wait 0.1");
        Assert.Equal(3f, car.transform.position.x);
        Assert.InRange(car.transform.position.z, 50f, 52f);
        Assert.Equal(3, car.Gear);
        Assert.Equal(90f, car.Kmh, 0);

        car.transform.rotation = Quaternion.Euler(0f, 60f, 0f);
        // With the car turned 60 degrees, matchSpeed drops it to gear 1 at a speed of 12 to 12.6.
        control.matchSpeed();
        Input("wait 0.1");
        Assert.Equal(1, car.Gear);
        Assert.InRange(car.Speed, 12f, 12.6f);
    }

    [Fact]
    public void CarCatalogueSpawnsByNameAndIndex()
    {
        StartRace();
        CarRepository repository = CarRepository.getInstance();
        // spawnCar by name returns the scene's object and index 2 is RS. Unknown names and the
        // indexes 3 and -1 give null.
        Assert.Same(repository.spawnCar("GT").gameObject, GameObject.Find("GT"));
        Assert.Equal("RS", repository.spawnCar(2).name);
        Assert.Null(repository.spawnCar("F1"));
        Assert.Null(repository.spawnCar(3));
        Assert.Null(repository.spawnCar(-1));
        Assert.Equal("RS", repository.spawnMCar("RS").name);
        // spawnMCar falls back to DefaultCar for an unknown name.
        Assert.Equal(CarRepository.DefaultCar, repository.spawnMCar("F1").name);
        // The multiplayer AI catalogue spawns index 0 only.
        Assert.NotNull(CarRepoMultiplayerAI.spawnCar(0).GetComponent<CarAI>());
        Assert.Null(CarRepoMultiplayerAI.spawnCar(1));
        Assert.Null(CarRepoMultiplayerAI.spawnCar(-1));
    }
}
