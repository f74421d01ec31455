using UnityEngine;

namespace VehicleSystem
{
    /// <summary>
    /// Drives engine audio pitch and volume and two gauge needles from the rigidbody speed in km/h.
    /// </summary>
    public class VehicleSound : MonoBehaviour
    {
        public VehicleController VehicleControl;
        /* Gages for RPM */
        public GameObject rpmgage;
        public GameObject rpmgage2;
        /* Per gear average speed */
        public float[] averageSpeed;
        public AudioClip engineSound;
        public AudioClip engineActiveSound;
        public AudioClip wheelspinningSound;
        /* speed for pitch */
        public float pitchSpeed = 2.4f;
        /* Private */
        private AudioSource engineAudio;
        private AudioSource engineActiveAudio;
        private AudioSource wheelspinningAudio;
        private float averagePercentage;
        private float driveSpeed;
        private bool gearUp = false;
        private float gearTime;
        private float _speedPitch = 1.0f;
        private float _pitchRate = 1.0f;
        private int changeGearPoint = 1;
        private Quaternion rotationSpring;
        private float _engineVolume = 1.0f;
        /* Initialization */

        void Awake()
        {
            engineAudio = gameObject.AddComponent<AudioSource>();
            engineAudio.loop = true;
            engineAudio.clip = engineSound;
            engineAudio.volume = 0f;
            engineAudio.spatialBlend = 0.8f;
            engineAudio.Play();

            engineActiveAudio = gameObject.AddComponent<AudioSource>();
            engineActiveAudio.loop = true;
            engineActiveAudio.clip = engineActiveSound;
            engineActiveAudio.volume = _engineVolume;
            engineActiveAudio.spatialBlend = 0.8f;
            engineActiveAudio.Play();

            wheelspinningAudio = gameObject.AddComponent<AudioSource>();
            wheelspinningAudio.loop = true;
            wheelspinningAudio.clip = wheelspinningSound;
            wheelspinningAudio.volume = 0.1f;
            wheelspinningAudio.spatialBlend = 0.8f;
        }

        void Update()
        {
            // m/s × 3.6 gives km/h.
            driveSpeed = GetComponent<Rigidbody>().velocity.magnitude * 3.6f;
        }

        void FixedUpdate()
        {
            /* Matching engine sound pitch with driving speed */
            averagePercentage = _getEngineSound(pitchSpeed - 1f, 1f);

            _setGearSpeedPercentage();

            rpmgage.transform.localRotation = Quaternion.Euler(Mathf.Abs(driveSpeed) * -0.9f, -90, 0);
            // A pitch rate of 1 puts the needle at rest; 2.4 turns it by -98 degrees.
            rpmgage2.transform.localRotation = Quaternion.Euler(-70 * (_pitchRate - 1f), -90, 0);

            UpdateSound();
        }

        /* Updating engine sound when driving */
        void UpdateSound()
        {
            engineAudio.pitch = _speedPitch;
            // Volume follows speed/20 only below 14 km/h; above that it keeps the last value.
            if (driveSpeed / 20f < 0.7)
            {
                engineAudio.volume = driveSpeed / 20f;
            }
            engineActiveAudio.pitch = _pitchRate / 2.0f;
            if (gearUp == false && engineActiveAudio.volume < _pitchRate)
            {
                engineActiveAudio.volume += 0.05f;
            }
        }

        /* Set driving sound */
        float _getEngineSound(float x, float y)
        {
            return x / 100 * y;
        }

        /* Calculate the speed of the driving and calculate how many are driving */
        float _getDrivingSpeedPercentage(float a, float b)
        {
            // Truncates to a whole percent. Example: a=5, b=20 gives 25.
            return (int)(a / (b / 100));
        }

        /* Calculate per se normal driving speed */
        void _setGearSpeedPercentage()
        {
            float get_percentage_base = 0.0f;
            float get_percentage_driving = .0f;

            /* Check if the car is driving */
            if (Input.GetAxis("Vertical") > 0.0f)
            {   /* Please proceed if you are not in the middle of shifting */
                if (gearUp == false)
                {
                    // The loop stops at the band containing driveSpeed, leaving that band's base
                    // and offset for the pitch.
                    for (int cnt = 0; cnt < averageSpeed.Length - 1; cnt++)
                    {
                        /* Calculate the section */
                        get_percentage_base = averageSpeed[cnt + 1] - averageSpeed[cnt];

                        /* We calculate the remaining amount minus the speed of the car from the critical section.
                           This value is how much we are driving now. 
                        */
                        get_percentage_driving = driveSpeed - averageSpeed[cnt];

                        /* Excess of limit */
                        if (changeGearPoint == cnt && driveSpeed >= averageSpeed[changeGearPoint + 1])
                        {
                            /* Start the shift */
                            gearUp = true;
                        }

                        /* Stop at the section being driven */
                        if (driveSpeed < averageSpeed[cnt + 1])
                            break;
                    }

                    /* Phase change when driving */
                    _pitchRate = Mathf.Lerp(_pitchRate, 1 + averagePercentage * _getDrivingSpeedPercentage(get_percentage_driving, get_percentage_base), 0.1f);

                    /* Prevent RPM from going to limit */
                    if (_pitchRate > pitchSpeed)
                    {
                        _pitchRate = pitchSpeed;
                    }

                    gearTime = 0;
                }

            }
            else
            {
                /* Returns the rpm when no key is pressed */
                _pitchRate = Mathf.Lerp(_pitchRate, 1f, 0.05f);

                // With no throttle, the current band is re-recorded so that the next acceleration
                // starts its shift check there.
                for (int cnt = 0; cnt < averageSpeed.Length - 1; cnt++)
                {
                    /* Record the section you are driving */
                    changeGearPoint = cnt;

                    if (driveSpeed < averageSpeed[cnt + 1])
                        break;
                }
            }

            /* Control the gear when changing the car */
            if (gearUp == true)
            {
                /* Gradually lowering the sound volume when changing gear */
                if (engineActiveAudio.volume > 0.2)
                {
                    engineActiveAudio.volume -= 0.05f;
                }

                /* Gradually bring down the RPM */
                _pitchRate = Mathf.Lerp(_pitchRate, 1f, 0.01f);

                gearTime += Time.deltaTime;

                /* Finish the shift after 0.5 second */
                if (gearTime > 0.5)
                {
                    gearUp = false;
                    changeGearPoint = changeGearPoint + 1;
                }
            }

            if (_pitchRate < 1f)
            {
                _pitchRate = 1f;
            }

            // Base pitch grows with absolute speed: 100 km/h gives 1 + 0.014×100 = 2.4.
            _speedPitch = 1f + averagePercentage * _getDrivingSpeedPercentage(driveSpeed, 100f);
        }
    }

}
