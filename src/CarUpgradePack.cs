using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Overrides car and handling values; fields left at the Null sentinel keep the car's own values.
/// </summary>
public class CarUpgradePack : MonoBehaviour
{
    /// <summary>
    /// Sentinel meaning not set; any value within 0.1 of it is treated as unset.
    /// </summary>
    public const float Null = -1000.0f;

    private const float Tolerance = 0.1f;

    public int id = 1000;

    public List<float> soundLow;

    public List<float> soundHigh;

    [Header("Information")]
    public float carLength = -1000.0f;

    public float carWidth = -1000.0f;

    public float carHeight = -1000.0f;

    public float carMass = -1000.0f;

    [Header("Tech Specs")]
    public float motorPower = -1000.0f;

    public float forcePowerRatio = -1000.0f;

    public float lateralGrip = -1000.0f;

    public float longitudalGrip = -1000.0f;

    public float dragCoeff = -1000.0f;

    public float warmUp = -1000.0f;

    public float corneringMultipler = -1000.0f;

    public float nitroForce = -1000.0f;

    public float minDriftVelocity = -1000.0f;

    public float heatPerSec = -1000.0f;

    public float nitroCapacity = -1000.0f;

    public float batteryPower = -1000.0f;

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
        // The control is cached so applyControl can write to it; without a VehicleControl nothing
        // is applied, not even the size and mass values.
        control = car.GetComponent<VehicleControl>();
        if (null == control)
        {
            return;
        }
        if (Mathf.Abs(Null - carLength) > 0.1f)
        {
            car.vehicleLength = carLength;
        }
        if (Mathf.Abs(Null - carWidth) > 0.1f)
        {
            car.vehicleWidth = carWidth;
        }
        if (Mathf.Abs(Null - carHeight) > 0.1f)
        {
            car.vehicleHeight = carHeight;
        }
        if (Mathf.Abs(Null - carMass) > 0.1f)
        {
            car.vehicleMass = carMass;
        }
        applyControl();
    }

    private void applyControl()
    {
        if (Mathf.Abs(Null - motorPower) > 0.1f)
        {
            control.max_speed = motorPower;
        }
        if (Mathf.Abs(Null - forcePowerRatio) > 0.1f)
        {
            control.accelForce = forcePowerRatio;
        }
        if (Mathf.Abs(Null - lateralGrip) > 0.1f)
        {
            control.grip_lateral = lateralGrip;
        }
        if (Mathf.Abs(Null - longitudalGrip) > 0.1f)
        {
            control.grip_front_longitudal = longitudalGrip;
        }
        if (Mathf.Abs(Null - dragCoeff) > 0.1f)
        {
            control.dragRate = dragCoeff;
        }
        if (Mathf.Abs(Null - warmUp) > 0.1f)
        {
            control.tempBoost = warmUp;
        }
        if (Mathf.Abs(Null - corneringMultipler) > 0.1f)
        {
            control.cornerFriction = corneringMultipler;
        }
        if (Mathf.Abs(Null - nitroForce) > 0.1f)
        {
            control.nitroBoostForce = nitroForce;
        }
        if (Mathf.Abs(Null - minDriftVelocity) > 0.1f)
        {
            control.driftSpeedRequirement = minDriftVelocity;
        }
        if (Mathf.Abs(Null - heatPerSec) > 0.1f)
        {
            control.adrenaline_incPerSec = heatPerSec;
        }
        if (Mathf.Abs(Null - nitroCapacity) > 0.1f)
        {
            control.maxNos = nitroCapacity;
        }
        if (Mathf.Abs(Null - batteryPower) > 0.1f)
        {
            control.battery_max = batteryPower;
        }
        // An empty or null sound list keeps the existing gears; a non-empty list fully replaces
        // them.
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
