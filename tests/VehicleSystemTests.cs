using UnityEngine;
using VehicleSystem;
using Xunit;

public class VehicleSystemTests : GameTest
{
    private VehicleController car;
    private VehicleSound sound;
    private VehicleCameraController chase;
    private Rigidbody body;

    /// <summary>
    /// The rig as a scene holds it, built inactive, then activated; camera 0 is the chase camera.
    /// </summary>
    private void Build()
    {
        GameObject root = new GameObject("Car"), view = new GameObject("ChaseCamera");
        root.SetActive(false);
        view.SetActive(false);
        GameObject Part(string name)
        {
            GameObject go = new GameObject(name);
            go.transform.parent = root.transform;
            return go;
        }
        body = root.AddComponent<Rigidbody>();
        car = root.AddComponent<VehicleController>();
        car.wheel_LF = Part("WheelLF").AddComponent<WheelCollider>();
        car.wheel_RF = Part("WheelRF").AddComponent<WheelCollider>();
        car.wheel_LR = Part("WheelLR").AddComponent<WheelCollider>();
        car.wheel_RR = Part("WheelRR").AddComponent<WheelCollider>();
        car.wheel_LF_mesh = Part("MeshLF");
        car.wheel_RF_mesh = Part("MeshRF");
        car.wheel_LR_mesh = Part("MeshLR");
        car.wheel_RR_mesh = Part("MeshRR");
        car.centerOfMass = Part("CenterOfMass").transform;
        car.steeringWheel = Part("SteeringWheel").transform;
        car.speedometerNeedle = Part("Needle");
        car.brakeLights = new[] { Part("BrakeLightL"), Part("BrakeLightR") };
        foreach (GameObject light in car.brakeLights)
        {
            light.AddComponent<Renderer>().material.SetColor("_TintColor", new Color(1f, 0f, 0f, 0.3f));
        }
        Camera inside = Part("InteriorCamera").AddComponent<Camera>();
        inside.enabled = false;
        inside.gameObject.AddComponent<AudioListener>().enabled = false;
        view.AddComponent<AudioListener>();
        car.cameras = new[] { view.AddComponent<Camera>(), inside };

        sound = root.AddComponent<VehicleSound>();
        sound.VehicleControl = car;
        sound.rpmgage = Part("RpmNeedle");
        sound.rpmgage2 = Part("RpmNeedle2");
        sound.averageSpeed = new[] { 0f, 5f, 55f, 105f };
        sound.engineSound = sound.engineActiveSound = sound.wheelspinningSound = new AudioClip();

        chase = view.AddComponent<VehicleCameraController>();
        chase.target = root.transform;
        chase.height = 2f;
        chase.collisionLayer = 1 << 8;
        root.SetActive(true);
        view.SetActive(true);
    }

    /// <summary>
    /// Rear torque = 1000 × Vertical − 0.2 × km/h², no reverse above 20 km/h; steering shrinks with speed.
    /// </summary>
    [Fact]
    public void InputDrivesAndSteersWheels()
    {
        Build();
        body.velocity = Vector3.forward * 5f;
        Input("axis Horizontal 1");
        Input("axis Vertical -0.5");
        Engine.RunFrames(2);
        Assert.Equal(-500f - 64.8f, car.wheel_RR.motorTorque, 2);
        Assert.Equal(car.wheel_RR.motorTorque, car.wheel_LR.motorTorque);
        Assert.Equal(0f, car.wheel_LF.motorTorque);
        Assert.Equal(32f - 31f / 9f, car.wheel_LF.steerAngle, 3);
        Assert.Equal(car.wheel_LF.steerAngle, car.wheel_RF.steerAngle);
        Assert.Equal(0f, car.wheel_RR.steerAngle);

        body.velocity = Vector3.forward * 10f;
        Engine.RunFrames(2);
        Assert.Equal(-259.2f, car.wheel_LR.motorTorque, 2);
        Assert.Equal(32f - 62f / 9f, car.wheel_RF.steerAngle, 3);
        Input("axis Vertical 1");
        Input("axis Horizontal -1");
        Assert.Equal(1000f - 259.2f, car.wheel_RR.motorTorque, 2);
        Assert.Equal(62f / 9f - 32f, car.wheel_LF.steerAngle, 3);
        body.velocity = Vector3.forward * 60f;
        Engine.RunFrames(2);
        Assert.Equal(-1f, car.wheel_LF.steerAngle, 3);
    }

    /// <summary>
    /// Jump, or no throttle below 1 km/h, brakes the rear wheels and lights the brake lights fully.
    /// </summary>
    [Fact]
    public void BrakesAndBrakeLights()
    {
        Build();
        void Braking(bool on)
        {
            Engine.RunFrames(2);
            Assert.Equal(on ? 1000f : 0f, car.wheel_RR.brakeTorque);
            Assert.Equal(car.wheel_RR.brakeTorque, car.wheel_LR.brakeTorque);
            foreach (GameObject light in car.brakeLights)
            {
                Assert.Equal(new Color(1f, 0f, 0f, on ? 1f : 0.5f), light.GetComponent<Renderer>().material.GetColor("_TintColor"));
            }
        }
        body.velocity = Vector3.forward * 0.25f;
        Braking(true);
        Input("axis Vertical 1");
        Braking(false);
        body.velocity = Vector3.forward * 10f;
        Input("axis Jump 1");
        Braking(true);
        Input("axis Jump 0");
        Input("axis Vertical 0");
        Braking(false);
    }

    [Fact]
    public void KeyCCyclesCamerasAndSpeedometer()
    {
        Build();
        bool[] View()
        {
            return new[] { car.cameras[0].enabled, car.cameras[0].GetComponent<AudioListener>().enabled, car.cameras[1].enabled,
                car.cameras[1].GetComponent<AudioListener>().enabled, car.speedometerNeedle.activeSelf };
        }
        Engine.RunFrames(1);
        Assert.Equal(new[] { true, true, false, false, false }, View());
        Input("key C");
        Assert.Equal(new[] { false, false, true, true, true }, View());
        Input("key C");
        Assert.Equal(new[] { true, true, false, false, false }, View());
    }

    /// <summary>
    /// Pitch, volume and needle 1 follow speed; the active pitch and needle 2 follow throttle.
    /// </summary>
    [Fact]
    public void SoundAndGaugesFollowSpeedAndThrottle()
    {
        Build();
        AudioSource engine = Field<AudioSource>(sound, "engineAudio"), active = Field<AudioSource>(sound, "engineActiveAudio");
        body.velocity = Vector3.forward * 2.5f;
        Input("axis Vertical 1");
        Input("wait 2");
        Assert.Equal(1.126f, engine.pitch, 3);
        Assert.Equal(0.45f, engine.volume, 3);
        Assert.Equal(1.112f / 2f, active.pitch, 3);
        Assert.InRange(active.volume, 1.112f, 1.162f);
        Assert.Equal(Quaternion.Euler(-8.1f, -90f, 0f), sound.rpmgage.transform.localRotation);
        Assert.Equal(Quaternion.Euler(-70f * 0.112f, -90f, 0f), sound.rpmgage2.transform.localRotation);

        Input("axis Vertical 0");
        Input("wait 3");
        Assert.Equal(1.126f, engine.pitch, 3);
        Assert.Equal(0.5f, active.pitch, 3);
        Assert.Equal(Quaternion.Euler(0f, -90f, 0f), sound.rpmgage2.transform.localRotation);
    }

    /// <summary>
    /// Behind the motion at its height, kept at rest; pulled in by a hit outside collisionLayer.
    /// </summary>
    [Fact]
    public void ChaseCameraFollowsMotion()
    {
        Build();
        car.transform.position = new Vector3(5f, 0f, 5f);
        GameObject wall = new GameObject("Wall") { layer = 8 };
        wall.transform.position = new Vector3(5f, 2f, 9f);
        wall.AddComponent<Collider>().size = new Vector3(4f, 4f, 1f);
        Camera lens = chase.GetComponent<Camera>();
        body.velocity = Vector3.forward * -30f;
        Engine.RunFrames(2);
        Assert.Equal(52.5f, lens.fieldOfView, 3);
        Assert.Equal(new Vector3(5f, 2f, 12f), chase.transform.position);
        Assert.Equal(Quaternion.Euler(0f, 180f, 0f), chase.transform.rotation);

        body.velocity = Vector3.zero;
        Engine.RunFrames(2);
        Assert.Equal(40.25f, lens.fieldOfView, 3);
        Assert.Equal(new Vector3(5f, 2f, 12.49f), chase.transform.position);
        body.velocity = Vector3.forward * -120f;
        Engine.RunFrames(2);
        Assert.Equal(65f, lens.fieldOfView, 3);
        Assert.Equal(new Vector3(5f, 2f, 11.5f), chase.transform.position);
        wall.layer = 0;
        Engine.RunFrames(1);
        Assert.Equal(new Vector3(5f, 2f, 8.5f), chase.transform.position);
    }
}
