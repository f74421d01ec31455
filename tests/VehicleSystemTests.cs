using UnityEngine;
using VehicleSystem;
using Xunit;

public class VehicleSystemTests : GameTest
{
    private readonly VehicleController car;
    private readonly Rigidbody body;

    /// <summary>
    /// The start's "vehicle" scene, standing; camera 0 is the chase camera.
    /// </summary>
    public VehicleSystemTests()
    {
        Engine.LoadScene(Scenes.Vehicle);
        car = Object.FindObjectOfType<VehicleController>();
        body = car.GetComponent<Rigidbody>();
    }

    private float Kmh()
    {
        return body.velocity.magnitude * 3.6f;
    }

    /// <summary>
    /// Along the car's own forward axis, in m/s: negative when it goes backward.
    /// </summary>
    private float Ahead()
    {
        return (Quaternion.Inverse(car.transform.rotation) * body.velocity).z;
    }

    /// <summary>
    /// Rear torque = 1000 × Vertical less the drag, 0.2 × km/h², so the car speeds up toward
    /// about 70 km/h; the front wheels steer less with speed and turn the car.
    /// </summary>
    [Fact]
    public void InputDrivesAndSteersWheels()
    {
        Input("axis Vertical 1");
        Assert.Equal(1000f, car.wheel_RR.motorTorque);
        Assert.Equal(car.wheel_RR.motorTorque, car.wheel_LR.motorTorque);
        Assert.Equal(0f, car.wheel_LF.motorTorque);
        Input("wait 3");
        float kmh = Kmh();
        Assert.InRange(kmh, 40f, 60f);
        Assert.Equal(0.2f * kmh * kmh, car.drag, 0.02f * car.drag);
        Assert.Equal(1000f - car.drag, car.wheel_LR.motorTorque, 2);
        Assert.Equal(new Vector3(0f, 0f, car.transform.position.z), car.transform.position);

        Input("axis Horizontal 1");
        Assert.Equal(Mathf.Lerp(32f, 1f, Field<float>(car, "_speedValue") / 3.6f / 45f), car.wheel_LF.steerAngle, 3);
        Assert.Equal(car.wheel_LF.steerAngle, car.wheel_RF.steerAngle);
        Assert.Equal(0f, car.wheel_RR.steerAngle);
        Input("wait 1");
        Assert.InRange(Kmh(), kmh, 70.8f);
        Assert.InRange(car.wheel_LF.steerAngle, 1f, 32f - 31f * kmh / 162f);
        Assert.InRange(car.transform.eulerAngles.y, 30f, 180f);
        Assert.True(car.transform.position.x > 0f);
        Input("axis Horizontal -1");
        Assert.InRange(car.wheel_LF.steerAngle, -32f, -1f);

        Input("axis Horizontal 0");
        Input("wait 15");
        Assert.InRange(Kmh(), 69.5f, 70.8f);
        Assert.InRange(car.wheel_RR.motorTorque, 0f, 30f);
    }

    /// <summary>
    /// The drag works against the travel: backward the car keeps near the 20 km/h past which it
    /// can't reverse, and with no input it slows down instead of speeding up backward.
    /// </summary>
    [Fact]
    public void ReversingStaysSlow()
    {
        Input("axis Vertical 1");
        Input("wait 2");
        Input("axis Vertical -1");
        Input("wait 10");
        Assert.True(Ahead() < 0f);
        Assert.InRange(Kmh(), 18f, 22f);
        Input("wait 5");
        Assert.InRange(Kmh(), 18f, 22f);

        Input("axis Vertical 0");
        float kmh = Kmh();
        Input("wait 1");
        Assert.True(Ahead() < 0f);
        Assert.InRange(Kmh(), 1f, kmh);
        Assert.True(car.wheel_RR.motorTorque > 0f);
    }

    /// <summary>
    /// Jump, or no throttle below 1 km/h, brakes the rear wheels and lights the brake lights
    /// fully; the brakes stop the car and don't back it up.
    /// </summary>
    [Fact]
    public void BrakesAndBrakeLights()
    {
        void Braking(bool on)
        {
            Engine.RunFrames(2);
            Assert.Equal(on ? car.brakeForce : 0f, car.wheel_RR.brakeTorque);
            Assert.Equal(car.wheel_RR.brakeTorque, car.wheel_LR.brakeTorque);
            foreach (GameObject light in car.brakeLights)
            {
                Assert.Equal(new Color(1f, 0f, 0f, on ? 1f : 0.5f), light.GetComponent<Renderer>().material.GetColor("_TintColor"));
            }
        }
        Braking(true);
        Input("axis Vertical 1");
        Braking(false);
        Input("wait 2");
        Input("axis Vertical 0");
        Braking(false);
        float kmh = Kmh();
        Input("axis Jump 1");
        Braking(true);
        Input("wait 0.5");
        Assert.InRange(Kmh(), 1f, kmh - 15f);
        Input("wait 1.5");
        Assert.Equal(Vector3.zero, body.velocity);
        Input("axis Jump 0");
        Braking(true);
        Assert.Equal(Vector3.zero, body.velocity);
    }

    [Fact]
    public void KeyCCyclesCamerasAndSpeedometer()
    {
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
        VehicleSound sound = car.GetComponent<VehicleSound>();
        AudioSource engine = Field<AudioSource>(sound, "engineAudio"), active = Field<AudioSource>(sound, "engineActiveAudio");
        Input("axis Vertical 1");
        Input("wait 15");
        float kmh = Kmh(), rate = 1f + 0.014f * (int)((kmh - 55f) * 2f);
        Assert.Equal(1f + 0.014f * (int)kmh, engine.pitch, 3);
        Assert.InRange(engine.volume, 0.65f, 0.7f);
        Assert.Equal(rate / 2f, active.pitch, 3);
        Assert.Equal(Quaternion.Euler(-0.9f * kmh, -90f, 0f), sound.rpmgage.transform.localRotation);
        Assert.Equal(Quaternion.Euler(-70f * (rate - 1f), -90f, 0f), sound.rpmgage2.transform.localRotation);

        Input("axis Vertical 0");
        Input("axis Jump 1");
        Input("wait 3");
        Assert.Equal(1f, engine.pitch);
        Assert.Equal(0f, engine.volume);
        Assert.Equal(0.5f, active.pitch, 3);
        Assert.Equal(Quaternion.Euler(0f, -90f, 0f), sound.rpmgage.transform.localRotation);
        Assert.Equal(Quaternion.Euler(0f, -90f, 0f), sound.rpmgage2.transform.localRotation);
    }

    /// <summary>
    /// Behind the motion at its height, kept at rest; pulled in by a hit outside collisionLayer.
    /// </summary>
    [Fact]
    public void ChaseCameraFollowsMotion()
    {
        VehicleCameraController chase = car.cameras[0].GetComponent<VehicleCameraController>();
        Camera lens = car.cameras[0];
        Vector3 Behind(float side)
        {
            return car.transform.position + new Vector3(0f, 2f, side * Mathf.Lerp(7.5f, 6.5f, Mathf.Clamp(body.velocity.magnitude / 60f, 0.01f, 1f)));
        }
        Input("axis Vertical 1");
        Input("wait 3");
        Assert.Equal(40f + 25f * body.velocity.magnitude / 60f, lens.fieldOfView, 3);
        Assert.Equal(Behind(-1f), chase.transform.position);
        Assert.Equal(Quaternion.identity, chase.transform.rotation);

        Input("axis Vertical 0");
        Input("axis Jump 1");
        Input("wait 2");
        Assert.Equal(40.25f, lens.fieldOfView, 3);
        Assert.Equal(Behind(-1f), chase.transform.position);
        Input("axis Jump 0");
        Input("axis Vertical -1");
        Input("wait 3");
        Assert.Equal(Behind(1f), chase.transform.position);
        Assert.Equal(Quaternion.Euler(0f, 180f, 0f), chase.transform.rotation);

        GameObject wall = new GameObject("Wall") { layer = 8 };
        wall.transform.position = car.transform.position + new Vector3(0f, 2f, 4f);
        wall.AddComponent<Collider>().size = new Vector3(4f, 4f, 1f);
        Engine.RunFrames(1);
        Assert.Equal(Behind(1f), chase.transform.position);
        wall.layer = 0;
        Engine.RunFrames(1);
        Assert.Equal(wall.transform.position + new Vector3(0f, 0f, -0.5f), chase.transform.position);
    }
}
