using UnityEngine;

namespace VehicleSystem {
	/// <summary>
	/// Wheel-collider car driven directly by input axes: rear-wheel torque, speed-scaled front
	/// steering, brake lights and camera cycling.
	/// </summary>
	public class VehicleController : MonoBehaviour {

		public Transform centerOfMass;
		public Transform steeringWheel;
		public float steeringWheelStrenth;

		public Camera[] cameras;
		public GameObject[] brakeLights;
		public GameObject speedometerNeedle;
		public Color brakeIntensity;

		public float drag;
		public float speed;
		public float steeringAngle;

		public float angularDragRate = .2f;
		public float torque = 1000f;
		public float brakeForce = 1000f;
		public float maxAngle = 14f;
		public float maxAngleBell = 45f;
		public float steering = 32f;
		public float minSteering = 1f;
		public float sensitivity = 1f;
		public bool isBraking = false;

		// Tires
		public WheelCollider wheel_LF;
		public WheelCollider wheel_RF;
		public WheelCollider wheel_LR;
		public WheelCollider wheel_RR;
		public GameObject wheel_LF_mesh;
		public GameObject wheel_RF_mesh;
		public GameObject wheel_LR_mesh;
		public GameObject wheel_RR_mesh;

		/* Private variables */
		private float _speedValue;
		private float _lastSteeringRotation;
		private float _steeringRotation;
		private float _steeringTime;
		private float _noiseTime;
		private float _noise;
		private int _currentCamera;
		private Quaternion _steeringRotationSpring;

		/* Initialization */
		void Start() {
			/* Set centerOfMass for the rigidbody */
			GetComponent<Rigidbody>().centerOfMass = centerOfMass.localPosition;

			/* Set brake light color from the transparent red circle */
			brakeIntensity = brakeLights [0].GetComponent<Renderer>().material.GetColor("_TintColor");

			/* Set angle */
			_steeringRotationSpring = steeringWheel.transform.rotation;
			speedometerNeedle.SetActive (false);
		}

		void Update () {
			/* Change camera position */
			CameraChange ();

			/* Give torque to the car depending on the input */
			SetCarPower ();
		}

		/* Do physics in FixedUpdate */
		void FixedUpdate () {
			/* Calculate the speed */
			_speedValue = GetComponent<Rigidbody>().velocity.magnitude * 3.6f;

			/* Apply the brake depending on the input */
			DoBrake();

			// Drag grows with the square of km/h speed and works against the direction of travel:
			// subtracted from motor torque going forward, added going backward.
			drag = angularDragRate * Mathf.Pow(_speedValue, 2f);

			DoPhysics (wheel_RF_mesh, wheel_RF);
			DoPhysics (wheel_LF_mesh, wheel_LF);
			DoPhysics (wheel_RR_mesh, wheel_RR);
			DoPhysics (wheel_LR_mesh, wheel_LR);

			for (int x = 0; x < brakeLights.Length; x++) {
				brakeLights [x].GetComponent<Renderer> ().material.SetColor ("_TintColor", brakeIntensity);
			}
		}

		/* Determine how much torque or speed for the car */
		void SetCarPower(){
			/* Set the torque according to the input */
			speed = torque * Input.GetAxis ("Vertical");

			/* See if you are going backward */
			if(Input.GetAxis("Vertical") < 0 && _speedValue > 20) {
				/* Can't go backwards if driving fast */
				speed = 0;
			}

			/* Add deceleration */
			speed = (Quaternion.Inverse(transform.rotation) * GetComponent<Rigidbody>().velocity).z < 0 ? speed + drag : speed - drag;

			/* Apply the speed to wheel */
			wheel_LR.motorTorque = speed;
			wheel_RR.motorTorque = speed;

			/* logic for steering */
			Steering ();
		}

		/* Steering logic */
		void Steering(){

			/* Make some noise for the wheel rotation */
			if (_noiseTime < 0.0f) {
				_noise = Random.Range (-0.4f, 0.4f) * _speedValue;
				_noiseTime += Random.Range (0.2f, 1.0f);
			}

			/* Get steering angle depending on speed */
			var _SpeedFactor = _speedValue / 3.6f / maxAngleBell;

			/* Set steering angle linearly in the range of steering and minSteering */
			float _angle = Mathf.Lerp(steering, minSteering, _SpeedFactor);

			/* Assign to the front wheels */
			_angle *= Input.GetAxis("Horizontal");
			wheel_LF.steerAngle = _angle;
			wheel_RF.steerAngle = _angle;

			/* Ease the rotation of the steering wheel */
			_steeringTime += Time.deltaTime * sensitivity;
			// The wheel eases toward angle×10 plus noise; _steeringTime resets once the value
			// stops changing.
			_steeringRotation = Mathf.Lerp (_lastSteeringRotation, _angle * 10 + _noise, _steeringTime);
			steeringAngle = _steeringRotation;

			/* Rotate the steering wheel from its initial rotation */
			steeringWheel.transform.localRotation = this._steeringRotationSpring * Quaternion.Euler (new Vector3 (0, this.steeringAngle, 0));
			this._lastSteeringRotation = this.steeringAngle;

			if (this._lastSteeringRotation == this._steeringRotation) {
				this._steeringTime = 0;
			}

			this._noiseTime -= Time.deltaTime;
		}

		/* Set the position of Wheel */
		void DoPhysics(GameObject _mesh, WheelCollider _collider)  {
			Quaternion _rotation;
			Vector3 _position;

			/* Set rotation of mesh */
			_collider.GetWorldPose(out _position, out _rotation);

			_mesh.transform.position = _position;
			_mesh.transform.rotation = _rotation;
		}

		/* Apply brake power depending on driving state */
		void DoBrake()  {
			/* When pressing the brake key or standing still */
			if(Input.GetButton ("Jump") || (Input.GetAxis ("Vertical") == 0 && (int)_speedValue == 0)) {
				isBraking = true;
			}else {
				isBraking = false;
			}

			/* Set brake light and brake power */
			if(isBraking) {
				/* Set the force of the brake */
				wheel_RR.brakeTorque = brakeForce;
				wheel_LR.brakeTorque = brakeForce;

				/* Set motor torque to 0 */
				wheel_LR.motorTorque = 0;
				wheel_RR.motorTorque = 0;

				/* Set brake light strong */
				brakeIntensity.a = 1;
			}else {
				/* Reset the brake */
				wheel_RR.brakeTorque = 0;
				wheel_LR.brakeTorque = 0;

				/* Set brake light weak */
				brakeIntensity.a = 0.5f;
			}
		}

		/* Camera switching logic */
		void CameraChange () {
			/* When pressing c */
			if (Input.GetKeyDown (KeyCode.C)) {
				/* Invalidate current camera */
				cameras[_currentCamera].enabled = false;
				cameras[_currentCamera].GetComponent<AudioListener>().enabled = false;

				/* Enable next camera */
				_currentCamera = _currentCamera + 1;
				if(_currentCamera >= cameras.Length) {
					_currentCamera = 0;
				}
				cameras[_currentCamera].enabled = true;
				cameras[_currentCamera].GetComponent<AudioListener>().enabled = true;

				/* Since only the second camera has a speedometer, it displays this */
				speedometerNeedle.SetActive( _currentCamera == 1 );
			}
		}
	}
}
