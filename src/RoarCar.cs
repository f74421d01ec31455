/*
 * Wraps a VehicleControl component and turns one-frame input presses into its gas, brake,
 * handbrake and steering commands, according to the GameManager state. Each Update measures
 * distance, runs those inputs, feeds the dashboard indicators and adds up time spent at high
 * speed. FixedUpdate drives engine pitch and volume. Coroutines animate the driver's hand between
 * steering wheel and shift lever, and UpdateShaking rolls the body with the steering. Teleport and
 * retrace requests reposition through VehicleControl and then blink the renderers, while trigger
 * and collision events are forwarded to optional delegates.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class RoarCar : MonoBehaviour
{
    [Header("Information")]
    public int Car_ID = 15000;
    public float vehicleLength;
    public float vehicleWidth;
    public float vehicleHeight;
    public float vehicleMass;

    const float AXIS_RESOLUTION = 0.01f;

    public Transform CarBody;
    public Indicator RPMIndicator;
    public Indicator KmIndicator;
    public GameObject driverObject, namePackage;
    public GameObject link_corpse;
    public GameObject link_corpse2;
    public Transform handTransform, steeringGrip, shiftLever;
    public GameObject namePanel;
    public UILabel playerNameLabel, scoreLabel;
    public Camera unityChan;
    public AudioSource m_headupAudio;
    public VCAudioSource VCAudio;

    public GameObject CarWheelGroup, CarWheelGroupDrift;
    public Collider link_collider;

    public Action<RoarCar, int> obstacleDetector;
    /// <summary>
    /// Called from OnCollisionEnter when set; if it is null, collisions are not passed on.
    /// </summary>
    public Action<Collision> contactDetector;
    public Action<Collision> eventDetector;
    /// <summary>
    /// Called from OnTriggerEnter when set; if it is null, triggers are not passed on.
    /// </summary>
    public Action<Collider> triggerDetector;

    public float steeringSens = 0.45f;
    public float steeringResetSens = 0.55f;

    public float thromPedalSens = 0.45f;
    public float brakePedalSens = 0.2f;

    public float steeringPower = 0.5f;
    public float steerHelper = 0.65f;

    public float wheelFricWhenDrift = 0.6f;

    public float speedLimit = 0.5f;


    private VehicleControl carControl;
    /// <summary>
    /// These press flags are set by the Press* methods and read by UpdateMotionControl. They are
    /// cleared only in ApplyInputs, which runs only in the Normal state, so a caller must press
    /// again each frame to hold an input, and a press made in any other state stays pending.
    /// </summary>
    private bool isAccelInput = false;
    private bool isLeftSignalInput = false;
    private bool isRightSignalInput = false;
    private bool isBrakeInput = false;
    private bool isStopInput = false;
    private bool isHandBrakeInput = false;
    /// <summary>
    /// Set by SetBrakeForce and never cleared here, so it keeps acting until it is set again at 0.1
    /// or lower.
    /// </summary>
    private float brakeExternalForce;
    private GameManager.AISpeed _ai;
    /// <summary>
    /// Receives one Steering sample each time ApplyInputs runs and is read by SteeringWheelAngle.
    /// </summary>
    private SmoothFilter steeringFilter = new SmoothFilter(8);
    private Rigidbody rb;
    /// <summary>
    /// Holds the position at the last UpdateDistance and is reset by ResetRecords, so the first
    /// frame adds no distance.
    /// </summary>
    private Vector3 prevPos;
    private float monitorBlinkTimer = -1f;
    private float insideMonitorBlinkTimer = -1f;
    private Renderer[] renderers;

    /// <summary>
    /// unityChanAcc is a smoothed gas term added to RPM before it is mapped to engine pitch. gear
    /// remembers the last gear seen, so that a change picks the rev-up or rev-down easing rate
    /// stored in unityChanAxisResolution.
    /// </summary>
    private float unityChanAcc = 0f;
    private int gear;
    private float unityChanAxisResolution;
    /// <summary>
    /// Holds a random value between -0.01 and 0.01 that UpdateShakeNoise rolls again every 0.05 s.
    /// </summary>
    private float shakeNoise;
    private float rollNoiseTimer;
    private float rollNoise;
    private float rollBlend;
    private float lastRoll;
    private float roll;
    /// <summary>
    /// Holds the body's local rotation, captured in Start; UpdateShaking multiplies the roll onto
    /// this base each call, so the roll never builds up over frames.
    /// </summary>
    private Quaternion rollBaseRotation;
    /// <summary>
    /// Set by ShiftUp and ShiftDown, and consumed only by ManualShift while the gearbox is manual;
    /// in automatic mode they stay pending.
    /// </summary>
    private bool shiftUpRequest;
    private bool shiftDownRequest;

    public bool IsLeftSignal { get; private set; }

    public bool IsRightSignal { get; private set; }

    public bool IsBraking { get; private set; }

    public float WheelSteer
    {
        get { return carControl.getSteeringAngle(); }
    }

    public bool IsBackLampOn { get; private set; }

    public bool IsStopping { get; private set; }

    public bool IsHandBraking { get; private set; }

    public float Gas
    {
        get { return carControl.getGas(); }
    }

    public float Torque
    {
        get { return carControl.GetTorque(); }
    }

    /// <summary>
    /// Not cleared per frame; ApplyInputs sends its current value to VehicleControl and to the
    /// steering filter.
    /// </summary>
    public float Steering { get; set; }

    public float SteeringWheelAngle
    {
        get
        {
            float angle = steeringFilter.GetValue() * -45f;
            // Above 80 km/h the wheel turns less: at 160 km/h a filtered value of 1 gives -45 *
            // 80/160 = -22.5 degrees, and the result is then clamped to ±45.
            if (Kmh > 80f)
            {
                angle *= 80f / Kmh;
            }
            angle = Mathf.Clamp(angle, -45f, 45f);
            return angle;
        }
    }

    public bool IsRetracing { get; private set; }

    public float RunningTime
    {
        get
        {
            // After the race ends this returns a fixed duration, in Ready it returns 0, and
            // otherwise it returns the live time since the race start.
            if (GameManager.instance.getAI() == GameManager.AISpeed.MainRaceEnd)
            {
                return GameManager.instance.getMainRaceTime() - GameManager.instance.getMainRaceStart();
            }
            if (GameManager.instance.getAI() == GameManager.AISpeed.Ready)
            {
                return 0f;
            }
            return Time.time - GameManager.instance.getMainRaceStart();
        }
    }

    public float Distance { get; private set; }

    public float Speed
    {
        get { return carControl.getSpeed(); }
    }

    public float Kmh
    {
        // 3.6 is the factor from metres per second to km/h, so Speed is taken as metres per
        // second.
        get { return Speed * 3.6f; }
    }

    public float MonitorBlinkTime { get; private set; }

    public float InsideMonitorBlinkTime { get; private set; }

    public int Gear
    {
        get { return carControl._getCurrentGear(); }
    }

    public int RPM
    {
        get { return (int)carControl.getSmoothRpm(); }
    }

    public float Accel
    {
        get { return carControl.getGas(); }
    }

    public bool IsAccelerInMax
    {
        // True when gas is within 0.1 of VehicleControl's maxAccel.
        get { return Mathf.Abs(carControl.maxAccel - Accel) < 0.1f; }
    }

    public bool IsFrozen { get; set; }

    public float battery()
    {
        return carControl.battery_max;
    }

    /// <summary>
    /// Runs before Start, so carControl is ready when Start calls ResetRecords. The renderer list
    /// is taken only here, so renderers added later are not blinked by chengeDisplayer.
    /// </summary>
    void Awake()
    {
        rb = GetComponent<Rigidbody>();
        carControl = GetComponent<VehicleControl>();
        renderers = GetComponentsInChildren<Renderer>();
    }

    void Start()
    {
        // Captured before the first UpdateShaking, which only runs from Update after Start.
        rollBaseRotation = CarBody.localRotation;

        if (null != GameManager.instance)
        {
            // These handlers are removed again in OnDestroy.
            GameManager.instance.onGameFailed += Fail;
            GameManager.instance.onPenalty += Penalty;
            _ai = GameManager.instance.getAI();
        }

        ResetRecords();

        // These loops run for the object's whole life; AutoShift acts only in automatic mode and
        // ManualShift only in manual mode.
        StartCoroutine(UpdateShakeNoise());
        StartCoroutine(AutoShift());
        StartCoroutine(ManualShift());

        SetInverseUnityChanPosition(SceneState.isInverseCamera());
    }

    void OnDestroy()
    {
        if (null != GameManager.instance)
        {
            GameManager.instance.onGameFailed -= Fail;
            GameManager.instance.onPenalty -= Penalty;
        }
    }

    void Fail()
    {
        // The car control and engine sound are switched off only when the state is MainRaceEnd;
        // any other failure state re-enables them.
        carControl.enabled = GameManager.instance.getAI() != GameManager.AISpeed.MainRaceEnd;
        VCAudio.audio_eng_1.enabled = GameManager.instance.getAI() != GameManager.AISpeed.MainRaceEnd;
        _ai = GameManager.instance.getAI();
    }

    /// <summary>
    /// On a penalty the open high-speed interval is added to the totals and closed;
    /// ProcessBlinkMonitor opens a new one while the speed stays up.
    /// </summary>
    void Penalty()
    {
        // Kmh is read now, so if the car has already dropped below 50 the interval stays open and
        // ProcessBlinkMonitor closes it on the next frame.
        if (Kmh >= 50 && monitorBlinkTimer > 0)
        {
            float durationTime = Time.time - monitorBlinkTimer;
            MonitorBlinkTime = MonitorBlinkTime + durationTime;
            monitorBlinkTimer = -1;
        }

        if (Kmh >= 100 && insideMonitorBlinkTimer > 0)
        {
            float durationTimeForInside = Time.time - insideMonitorBlinkTimer;
            InsideMonitorBlinkTime = InsideMonitorBlinkTime + durationTimeForInside;
            insideMonitorBlinkTimer = -1;
        }
    }

    void Update()
    {
        // A finished car skips distance, inputs, indicators and the blink timers.
        if (carControl.isFinished())
        {
            return;
        }

        UpdateDistance();
        UpdateMotionControl();
        DrawMonitor();
        ProcessBlinkMonitor();
    }

    void FixedUpdate()
    {
        if (carControl.isFinished())
        {
            return;
        }

        if (VCAudio.audio_eng_1 != null)
        {
            // An upshift eases the throttle term at axisRevUpRes and a downshift at
            // axisRevDownRes, until the next gear change.
            if (Gear != gear)
            {
                unityChanAxisResolution = (Gear > gear) ? VCAudio.axisRevUpRes : VCAudio.axisRevDownRes;
                gear = Gear;
            }

            // Inside FixedUpdate, Time.deltaTime gives the fixed step, so each step moves
            // unityChanAcc by resolution * step toward gas * gain; for example 2 * 0.02 closes 4%
            // of the gap.
            unityChanAcc = Mathf.Lerp(unityChanAcc, carControl.getGas() * VCAudio.axisAccGain,
                unityChanAxisResolution * Time.deltaTime);

            // InverseLerp clamps to the range 0–1; with axisMin 1000, axisMax 7000 and RPM plus
            // throttle term at 4000, the threshold is 0.5.
            var motorThreshold = Mathf.InverseLerp(VCAudio.axisMin, VCAudio.axisMax, RPM + unityChanAcc);

            EngineAudioManager(VCAudio.audio_eng_1, motorThreshold, VCAudio.low_min_pitch, VCAudio.low_max_pitch);

            // The target volume grows with the threshold, plus an extra amount for any gas,
            // forward or reverse. The second engine source gets the complement, so the two
            // cross-fade.
            float engineVolAdd = Mathf.Lerp(VCAudio.min_engineVolAdd, VCAudio.max_engineVolAdd, motorThreshold)
                + Mathf.Abs(carControl.getGas()) * VCAudio.oppositeRunSE_volume_add;
            EngineAudio_VolUp(VCAudio.audio_eng_1, engineVolAdd, VCAudio.minSentitivity, VCAudio.maxSentitivity);
            if (null != VCAudio.audio_eng_2)
            {
                VCAudio.audio_eng_2.volume = 1.00f - engineVolAdd;
            }
        }
    }

    /// <summary>
    /// Pitch is linear in the threshold. The clip is started only if it is stopped, so calling this
    /// every step does not restart it.
    /// </summary>
    void EngineAudioManager(AudioSource _audio, float _threshold, float _pitchMin, float _pitchMax)
    {
        if (_audio == null)
            return;
        _audio.pitch = Mathf.Lerp(_pitchMin, _pitchMax, _threshold);
        if (!_audio.isPlaying)
            _audio.Play();
        _audio.loop = true;
    }

    /// <summary>
    /// Rising volume eases at the min rate and falling volume at the max rate, each as a fraction
    /// Time.deltaTime * rate of the gap per call.
    /// </summary>
    void EngineAudio_VolUp(AudioSource _audio, float _threshold, float _minSentitivity, float _maxSentitivity)
    {
        float sentitivity;
        if (_threshold > _audio.volume)
            sentitivity = _minSentitivity;
        else
            sentitivity = _maxSentitivity;
        _audio.volume = Mathf.Lerp(_audio.volume, _threshold, Time.deltaTime * sentitivity);
    }

    IEnumerator AutoShift()
    {
        int lastGear = Gear;

        while (true)
        {
            if (carControl.isAutomatic())
            {
                // Within 800 rpm of the limiter and below top gear, the lever animation runs; it
                // waits up to 2.5 s for the gear change that VehicleControl makes.
                if (RPM > carControl.limiterRpm - 800f)
                {
                    if (Gear < carControl.gearRatios.Count)
                    {
                        yield return StartCoroutine(ShiftLeverMotion());
                    }
                }
                else if (lastGear != Gear && Gear > 1)
                {
                    yield return StartCoroutine(ShiftLeverMotion());
                }

                lastGear = Gear;
            }
            yield return null;
        }
    }

    IEnumerator ManualShift()
    {
        Coroutine returnHand = null;
        // Starting at -5 makes the first request count as old, so the hand goes to the lever
        // before any gear changes.
        float lastShiftTime = -5f;
        while (true)
        {
            if (carControl.isAutomatic())
            {
                // Resetting here means a switch back to manual mode again starts with the hand
                // move.
                lastShiftTime = -5f;
            }
            else if (shiftUpRequest || shiftDownRequest)
            {
                // A hand return that is still running is stopped, so the two moves do not fight
                // over handTransform.
                if (returnHand != null)
                {
                    StopCoroutine(returnHand);
                    returnHand = null;
                }

                // Within 1 s of the last shift the hand is taken to be on the lever, and the gear
                // changes at once. Otherwise the hand moves first (speed 5, about 0.2 s). The
                // request is left pending, so the next pass, now within 1 s, applies it.
                if (Time.time - lastShiftTime < 1f)
                {
                    if (shiftUpRequest)
                    {
                        carControl.bUpGear();
                        shiftUpRequest = false;
                        lastShiftTime = Time.time;
                    }
                    else if (shiftDownRequest)
                    {
                        carControl.bDownGear();
                        shiftDownRequest = false;
                        lastShiftTime = Time.time;
                    }
                }
                else
                {
                    yield return StartCoroutine(MoveHandToLever(5f));
                    lastShiftTime = Time.time;
                }
            }
            else if (Time.time - lastShiftTime > 1f && returnHand == null)
            {
                // returnHand is not cleared when the return finishes, so the hand goes back to the
                // wheel only once per series of shifts.
                returnHand = StartCoroutine(MoveHandToWheel(5f));
            }
            yield return null;
        }
    }

    IEnumerator ShiftLeverMotion()
    {
        int startGear = Gear;
        yield return StartCoroutine(MoveHandToLever(2f));

        float startTime = Time.time;
        // Waits until the gear differs from the one at the start, or until 2.5 s have passed,
        // before taking the hand back.
        while (startGear == Gear)
        {
            yield return null;
            if (Time.time - startTime > 2.5f)
            {
                break;
            }
        }

        yield return StartCoroutine(MoveHandToWheel(2f));
    }

    IEnumerator MoveHandToLever(float speed)
    {
        float t = 0f;
        // Setting parent keeps the world pose, so startPos and startRot are the current pose in
        // lever space and the blend starts without a jump. t grows by speed per second, so speed 2
        // takes about 0.5 s.
        handTransform.parent = shiftLever.transform;
        Vector3 startPos = handTransform.localPosition;
        Quaternion startRot = handTransform.localRotation;
        while (t < 1f)
        {
            handTransform.localPosition = Vector3.Lerp(startPos, Vector3.zero, t);
            handTransform.localRotation = Quaternion.Slerp(startRot, Quaternion.identity, t);
            t += Time.deltaTime * speed;
            yield return null;
        }
    }

    IEnumerator MoveHandToWheel(float speed)
    {
        float t = 0f;
        handTransform.parent = steeringGrip.transform;
        Vector3 startPos = handTransform.localPosition;
        Quaternion startRot = handTransform.localRotation;
        while (t < 1f)
        {
            handTransform.localPosition = Vector3.Lerp(startPos, Vector3.zero, t);
            handTransform.localRotation = Quaternion.Slerp(startRot, Quaternion.identity, t);
            t += Time.deltaTime * speed;
            yield return null;
        }
        // Snaps to the grip exactly once the blend has stopped just short of t = 1.
        handTransform.localPosition = Vector3.zero;
        handTransform.localEulerAngles = Vector3.zero;
    }

    IEnumerator UpdateShakeNoise()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.05f);
            shakeNoise = UnityEngine.Random.Range(-0.01f, 0.01f);
        }
    }

    private void UpdateDistance()
    {
        // Adds the straight-line step between frames, so any jump made by repositioning between
        // two frames is counted in full.
        Distance = Distance + Vector3.Distance(transform.position, prevPos);
        prevPos = transform.position;
    }

    private void UpdateMotionControl()
    {
        if (null == GameManager.instance)
            return;

        // Gas and brake are zeroed each frame, so a released pedal does not carry over; the
        // handbrake is set only in the Normal branch below.
        carControl.setBrake(0f);
        carControl.setGas(0f);

        GameManager.AISpeed ai = GameManager.instance.getAI();

        if (ai == GameManager.AISpeed.MainRaceEnd)
        {
            // Race end forces the stop flag. Since the stop branch returns before ApplyInputs, the
            // flag is never cleared and the car stays braked.
            PressStop();
        }

        // A stop, the Ready state or a frozen car means full brake. Returning here keeps the
        // public signal, brake and steering properties at their last applied values.
        if (isStopInput || ai == GameManager.AISpeed.Ready || IsFrozen)
        {
            carControl.setGas(0f);
            carControl.setBrake(1f);
            return;
        }

        // In any other non-Normal state, gas and brake stay at 0 and no inputs are applied.
        if (ai != GameManager.AISpeed.Normal)
        {
            return;
        }

        // Brake takes priority when both brake and accelerator are pressed.
        if (isBrakeInput)
        {
            // brake
            carControl.setGas(0f);
            carControl.setBrake(1f);
        }
        else if (isAccelInput)
        {
            // gas
            carControl.setGas(1f);
        }

        // An external force above 0.1 overrides both pedals, for example 0.5 gives half brake;
        // 0.05 is ignored.
        if (brakeExternalForce > 0.1f)
        {
            carControl.setGas(0f);
            carControl.setBrake(brakeExternalForce);
        }

        if (isHandBrakeInput)
        {
            carControl.SetHandBrake(1f);
        }
        else
        {
            carControl.SetHandBrake(0f);
        }

        ApplyInputs();
    }

    void DrawMonitor()
    {
        if (null != RPMIndicator)
        {
            RPMIndicator.curValue = RPM;
        }
        if (null != KmIndicator)
        {
            KmIndicator.curValue = Kmh;
        }
    }

    /// <summary>
    /// Time spent at or above 50 km/h, and separately at or above 100 km/h, is summed only while
    /// the state is Normal. A timer value of -1 means no interval is open. An interval is added to
    /// the total only when speed drops back below the threshold or the race ends, so the totals do
    /// not include an interval that is still running.
    /// </summary>
    void ProcessBlinkMonitor()
    {
        if (null == GameManager.instance)
            return;

        bool running = GameManager.instance.getAI() == GameManager.AISpeed.Normal;
        if (running && Kmh >= 50)
        {
            if (monitorBlinkTimer < 0)
            {
                monitorBlinkTimer = Time.time;
            }
        }
        else if (monitorBlinkTimer > 0)
        {
            float durationTime = Time.time - monitorBlinkTimer;
            MonitorBlinkTime = MonitorBlinkTime + durationTime;
            monitorBlinkTimer = -1;
        }

        if (running && Kmh >= 100)
        {
            if (insideMonitorBlinkTimer < 0)
            {
                insideMonitorBlinkTimer = Time.time;
            }
        }
        else if (insideMonitorBlinkTimer > 0)
        {
            float durationTimeForInside = Time.time - insideMonitorBlinkTimer;
            InsideMonitorBlinkTime = InsideMonitorBlinkTime + durationTimeForInside;
            insideMonitorBlinkTimer = -1;
        }
    }

    void ApplyInputs()
    {
        IsLeftSignal = isLeftSignalInput;
        IsRightSignal = isRightSignalInput;
        IsBraking = isBrakeInput;
        IsStopping = isStopInput;
        IsHandBraking = isHandBrakeInput;
        carControl.setSteeringAngle(Steering);
        steeringFilter.AddValue(Steering);

        // Clearing the flags after copying them makes every press last for one applied frame only.
        isAccelInput = false;
        isLeftSignalInput = false;
        isRightSignalInput = false;
        isBrakeInput = false;
        isStopInput = false;
        isHandBrakeInput = false;

        // Because it is called from here, the body roll updates only in the Normal state.
        UpdateShaking();
    }

    /// <summary>
    /// Body roll follows the steering at 50 degrees per unit, plus a random offset of up to ±0.4
    /// that is re-rolled every 0.2 to 1 s. Because lastRoll is set equal to roll, rollBlend
    /// returns to 0 each call.
    /// </summary>
    public void UpdateShaking()
    {
        // rollNoiseTimer counts down by Time.deltaTime at the end of each call. Adding rather than
        // assigning keeps any overshoot, so -0.01 plus 0.5 gives 0.49 s until the next roll.
        if (rollNoiseTimer < 0)
        {
            rollNoise = UnityEngine.Random.Range(-0.4f, 0.4f);
            rollNoiseTimer += UnityEngine.Random.Range(0.2f, 1f);
        }

        // With rollBlend reset each call, roll moves 7 * deltaTime of the way to its target per
        // frame, about 11.7% at 60 fps.
        rollBlend += Time.deltaTime * 7f;

        roll = Mathf.Lerp(lastRoll, 5f * Steering * 10 + rollNoise, rollBlend);

        // The roll is applied on top of the local rotation captured in Start.
        CarBody.localRotation = rollBaseRotation *
                                    Quaternion.Euler(new Vector3(0, 0, -roll));

        lastRoll = roll;

        if (lastRoll == roll)
        {
            rollBlend = 0.0f;
        }

        rollNoiseTimer -= Time.deltaTime;
    }

    public void PressAccel()
    {
        isAccelInput = true;
    }

    public void PressLeftSignal()
    {
        isLeftSignalInput = true;
    }

    public void PressRightSignal()
    {
        isRightSignalInput = true;
    }

    public void PressBrake()
    {
        isBrakeInput = true;
    }

    public void PressStop()
    {
        isStopInput = true;
    }

    public void PressHandBrake()
    {
        isHandBrakeInput = true;
    }

    public void SetBrakeForce(float power)
    {
        brakeExternalForce = power;
    }

    public void ShiftUp()
    {
        // At top gear the request is ignored; ShiftDown likewise ignores requests at gear 1 or
        // below.
        if (carControl._getCurrentGear() >= carControl.gearRatios.Count)
        {
            return;
        }

        shiftUpRequest = true;
    }

    public void ShiftDown()
    {
        if (carControl._getCurrentGear() <= 1)
        {
            return;
        }

        shiftDownRequest = true;
    }

    void OnTriggerEnter(Collider other)
    {
        if (null != triggerDetector)
        {
            triggerDetector(other);
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if (null != contactDetector)
        {
            contactDetector(collision);
        }
    }

    public void ResetRecords()
    {
        // Reset from Start and by callers. Moving prevPos here stops the jump to a new position
        // from counting as distance.
        prevPos = transform.position;
        Distance = 0f;
        MonitorBlinkTime = 0f;
        InsideMonitorBlinkTime = 0f;
        monitorBlinkTimer = -1f;
        insideMonitorBlinkTimer = -1f;
        carControl.ResetState();
    }

    public void SetInverseUnityChanPosition(bool isInverseMode)
    {
        if (null != unityChan)
        {
            // Without inverse mode the mask stays 0, so this camera draws no layers. Inverse mode
            // turns on layers 0, 8, 9, 10, 12 and 15.
            int layerMask = 0;
            if (isInverseMode)
            {
                layerMask |= (1 << 0);
                layerMask |= (1 << 9);
                layerMask |= (1 << 8);
                layerMask |= (1 << 15);
                layerMask |= (1 << 12);
                layerMask |= (1 << 10);
            }
            unityChan.cullingMask = layerMask;
        }
    }

    public void BlinkBackRedLamp()
    {
        // The lamp flag is raised only when the sound source is set. It drops 0.4 s after each
        // call, so an earlier call can end a later blink early.
        if (null != m_headupAudio)
        {
            m_headupAudio.Play();
            IsBackLampOn = true;
            StartCoroutine(blinkRed());
        }
    }

    IEnumerator blinkRed()
    {
        yield return (new WaitForSeconds(0.4f));
        IsBackLampOn = false;
    }

    public void SetUnityChanAutoPilot()
    {
        if (null != carControl)
        {
            carControl.SetAutoPilot();
        }
    }

    public void SetUnityChanTeleport(float xDiff, float zDiff)
    {
        // While a retrace is running, new requests are ignored.
        if (!IsRetracing)
        {
            StartCoroutine(RetracePath(xDiff, zDiff));
        }
    }

    public void Teleporte(float zDiff)
    {
        if (null != carControl)
        {
            // Passes the car's current x and z together with zDiff to VehicleControl.
            carControl.syncPosition(this.transform.position.x, this.transform.position.z, zDiff);
        }
    }

    IEnumerator RetracePath(float presentXPos, float presentZPos)
    {
        IsRetracing = true;

        if (null != carControl)
        {
            // The collider stays off during the repositioning and the 2 s blink; it must be
            // assigned whenever carControl exists.
            link_collider.enabled = false;
            carControl.syncPosition(presentXPos, presentZPos, 30f);
            while (carControl.isRepositioning())
            {
                yield return null;
            }

            bool isVisible = false;
            float startTime = Time.time;
            // Visibility flips every 0.1 s for 2 s, about 20 flips, and then ends visible.
            while (Time.time - startTime < 2f)
            {
                chengeDisplayer(isVisible);
                isVisible = !isVisible;
                yield return (new WaitForSeconds(0.1f));
            }

            chengeDisplayer(true);
            link_collider.enabled = true;
        }
        IsRetracing = false;
    }

    public void chengeDisplayer(bool visible)
    {
        foreach (var render in renderers)
        {
            // Acts on the renderers cached in Awake, including those of child objects.
            render.enabled = visible;
        }
    }

    public void SetNamePanel(string playerName)
    {
        if (null != namePanel)
        {
            namePanel.SetActive(true);
        }
        if (null != playerNameLabel)
        {
            playerNameLabel.text = playerName;
        }
    }

    public void SetScoreLabel(string playerScore)
    {
        if (null != scoreLabel)
        {
            scoreLabel.text = playerScore;
        }
    }

    public void ReTrySetting()
    {
        carControl.ResetState();
    }

    public void FreeRun()
    {
        // Swaps the wheel model sets. Making the body kinematic stops physics from moving the car.
        CarWheelGroup.SetActive(false);
        CarWheelGroupDrift.SetActive(true);
        carControl.setFreeRide(true);
        rb.isKinematic = true;
    }

    public void AIOff()
    {
        // Both link_corpse objects and CarBody must be assigned; only driverObject is optional
        // here.
        link_corpse.SetActive(true);
        link_corpse2.SetActive(true);
        CarBody.gameObject.SetActive(true);
        if (null != driverObject)
        {
            driverObject.SetActive(true);
        }
    }

    public void SetDisplayPlayerNamePackage(bool display)
    {
        if (null != namePackage)
        {
            namePackage.gameObject.SetActive(display);
        }
    }
}
