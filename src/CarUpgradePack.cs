/*
 * Overrides selected tuning values on a RoarCar and its VehicleControl. Every numeric field left
 * at the Null sentinel is skipped, and any other value is copied over. apply sets size and mass,
 * then applyControl copies motor, grip, nitro, heat and battery settings and replaces both engine
 * sound gear lists when non-empty ones are given.
 */
using UnityEngine;
using System.Collections.Generic;

public class CarUpgradePack : MonoBehaviour
{
    /// <summary>
    /// Sentinel for "not set". Comparisons use Tolerance, so anything within 0.1 of -1000 (for
    /// example -999.95) is also treated as unset.
    /// </summary>
    public const float Null = -1000.0f;

    private const float Tolerance = 0.1f;

    public int id = 1000;

    public List<float> soundLow;

    public List<float> soundHigh;

    [Header("Information")]
    public float carLength = Null;

    public float carWidth = Null;

    public float carHeight = Null;

    public float carMass = Null;

    [Header("Tech Specs")]
    public float motorPower = Null;

    public float forcePowerRatio = Null;

    public float lateralGrip = Null;

    public float longitudalGrip = Null;

    public float dragCoeff = Null;

    public float warmUp = Null;

    public float corneringMultipler = Null;

    public float nitroForce = Null;

    public float minDriftVelocity = Null;

    public float heatPerSec = Null;

    public float nitroCapacity = Null;

    public float batteryPower = Null;

    /// <summary>
    /// Cached by apply; applyControl relies on it and is only called from apply after the null
    /// check.
    /// </summary>
    private VehicleControl control;

    private void Start()
    {
    
    }

    public void apply(RoarCar car)
    {
        if (null == car)
        {
            return;
        }
        // With no VehicleControl, apply returns before changing anything, so size and mass are not
        // applied either.
        control = car.GetComponent<VehicleControl>();
        if (null == control)
        {
            return;
        }
        if (Mathf.Abs(Null - carLength) > Tolerance)
        {
            car.vehicleLength = carLength;
        }
        if (Mathf.Abs(Null - carWidth) > Tolerance)
        {
            car.vehicleWidth = carWidth;
        }
        if (Mathf.Abs(Null - carHeight) > Tolerance)
        {
            car.vehicleHeight = carHeight;
        }
        if (Mathf.Abs(Null - carMass) > Tolerance)
        {
            car.vehicleMass = carMass;
        }
        applyControl();
    }

    private void applyControl()
    {
        // Field names differ from their targets: motorPower sets max_speed, forcePowerRatio sets
        // accelForce, warmUp sets tempBoost and heatPerSec sets adrenaline_incPerSec.
        if (Mathf.Abs(Null - motorPower) > Tolerance)
        {
            control.max_speed = motorPower;
        }
        if (Mathf.Abs(Null - forcePowerRatio) > Tolerance)
        {
            control.accelForce = forcePowerRatio;
        }
        if (Mathf.Abs(Null - lateralGrip) > Tolerance)
        {
            control.grip_lateral = lateralGrip;
        }
        if (Mathf.Abs(Null - longitudalGrip) > Tolerance)
        {
            control.grip_front_longitudal = longitudalGrip;
        }
        if (Mathf.Abs(Null - dragCoeff) > Tolerance)
        {
            control.dragRate = dragCoeff;
        }
        if (Mathf.Abs(Null - warmUp) > Tolerance)
        {
            control.tempBoost = warmUp;
        }
        if (Mathf.Abs(Null - corneringMultipler) > Tolerance)
        {
            control.cornerFriction = corneringMultipler;
        }
        if (Mathf.Abs(Null - nitroForce) > Tolerance)
        {
            control.nitroBoostForce = nitroForce;
        }
        if (Mathf.Abs(Null - minDriftVelocity) > Tolerance)
        {
            control.driftSpeedRequirement = minDriftVelocity;
        }
        if (Mathf.Abs(Null - heatPerSec) > Tolerance)
        {
            control.adrenaline_incPerSec = heatPerSec;
        }
        if (Mathf.Abs(Null - nitroCapacity) > Tolerance)
        {
            control.maxNos = nitroCapacity;
        }
        if (Mathf.Abs(Null - batteryPower) > Tolerance)
        {
            control.battery_max = batteryPower;
        }
        // A null or empty soundLow leaves the existing list untouched; otherwise the list is
        // created if missing, cleared and refilled in place.
        if (null != soundLow && soundLow.Count > 0)
        {
            if (null == control.engineSoundGearLow)
            {
                control.engineSoundGearLow = new List<float>();
            }
            control.engineSoundGearLow.Clear();
            foreach (float gear in soundLow)
            {
                control.engineSoundGearLow.Add(gear);
            }
        }
        if (null != soundHigh && soundHigh.Count > 0)
        {
            if (null == control.engineSoundGearHigh)
            {
                control.engineSoundGearHigh = new List<float>();
            }
            control.engineSoundGearHigh.Clear();
            foreach (float gear in soundHigh)
            {
                control.engineSoundGearHigh.Add(gear);
            }
        }
    }
}
