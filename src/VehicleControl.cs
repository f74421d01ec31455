/*
 * Runs an arcade-style drive model in which engine rpm is the driving state: gas raises rpm in
 * FixedUpdate, speed is derived from rpm through the current gear ratio and diffRatio, then drag
 * and braking lower speed and rpm is recomputed from it. Automatic mode shifts on the rpm
 * thresholds, while manual mode shifts only when bUpGear/bDownGear set request flags. The
 * transform moves forward by speed and sideways by the body's roll. FixedUpdate sets a target body
 * tilt that Update eases toward. The coroutines realign speed, gear and rpm after an outside move.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using VehicleSystem;


public class VehicleControl : MonoBehaviour {

	// Properties
	public float steerRate = 1f;

	public float minSpeed = 8f;

	public float accelForce = 1000f;

	public float idleRpm = 1000f;

	public float brakeRate = 22f;

	public float dragRate = .6f;

	public float shiftTime = .4f;

	public float limiterRpm = 6500f;

	public float overRevRpm = 9000f;

	public float upShiftRpm = 6000f;

	public float lowShiftRpm = 3000f;

	public List<float> gearRatios;

	public List<float> gearPowers;

	public float diffRatio = .5f;

	public float maxNos = 25f;

	public float maxAccel = 1f;

	public Transform carBody;

	/* Upgrade values, set by CarUpgradePack */
	public float max_speed;
	public float grip_lateral;
	public float grip_front_longitudal;
	public float tempBoost;
	public float cornerFriction;
	public float nitroBoostForce;
	public float driftSpeedRequirement;
	public float adrenaline_incPerSec;
	public float battery_max = 100f;
	public List<float> engineSoundGearLow;
	public List<float> engineSoundGearHigh;

	/* Private */
	private float _rpmVelocity;		// Used by SmoothDamp

	private Quaternion _rotationSpring;	// Used for rotations
	private Vector3 _lastPosition;

	private bool _gearUpRequest = false;
	private bool _gearDownRequest = false;

	private float _lastShiftTime;					// Last shift-up time

	private float _gas;
	private float _brake;
	private float _steering;
	private float _nitro;
	private int _currentGear;

	private bool _repositioning = false;

	private bool _gameready = false;

	private float _speed;
	private float _actualSpeed;
	private float _rpm;
	private float _smoothRpm;
	private bool _finished;
	private float _nosFuel;
	private bool _autoPilot;
	private bool _freeRide;



	/* Initialization */
	void Start() {
		// Check GearRatios and GearPowers are valid
		if(gearRatios.Count < 2) Debug.LogError("GearRatios must have at least 2 item!");
		if(gearRatios.Count != gearPowers.Count) Debug.LogError("GearRatios.Count and GearPowers.Count must be the same!");
		_lastPosition = transform.position;

		_changeGear(1);
		_setRpm(idleRpm);

		// In arcade mode physics stays frozen until the countdown coroutine sets _gameready; other
		// modes start at once.
		if(GameManager.CurrGameMode()==GameManager.enGameMode.Arcade)
		StartCoroutine(waitForStart());

		// _decelerate derives rpm from minSpeed here, replacing the idle value, and in automatic
		// mode may shift down.
		_setSpeed(minSpeed);
		_decelerate();
	}

	/// <summary>
	/// Polls once per frame until the AI state leaves Ready, then lets FixedUpdate run the physics.
	/// </summary>
	private IEnumerator waitForStart() {
		while(GameManager.instance.getAI() == GameManager.AISpeed.Ready) {
			yield return null;
		}
		_gameready = true;
	}

	void Update() {
		if(isFinished()) return;

		// Eases the body toward the tilt computed in the last FixedUpdate, at a rate of
		// deltaTime*9 per frame.
		_rotationSpring = Quaternion.Slerp(carBody.localRotation, _rotationSpring, Time.deltaTime * 9);
		carBody.localRotation = _rotationSpring;
	}

	void FixedUpdate() {

		if(isFinished()) return;

		if(GameManager.CurrGameMode()==GameManager.enGameMode.Arcade && !_gameready) return;

		// Autopilot holds gas at maxAccel.
		if(_autoPilot) setGas(maxAccel);

		// While a sync coroutine runs, shifting, acceleration and drag are paused, so its speed
		// and rpm are not overwritten.
		if(!isRepositioning()) {

			// Automatic gear shifting
			_automatingGearShift();

			// Slow down and update the engine RPM
			_decelerate();
		}

		// Display rpm follows the raw rpm over about 0.1 s, so jumps at a shift show as a sweep.
		_setSmoothRpm(Mathf.SmoothDamp(getSmoothRpm(), _getRpm(), ref _rpmVelocity, .1f));

		float _angle = getSteeringAngle();

		// The unbraced else binds to the inner if, so both border checks apply only outside free
		// ride; past a border only steering further outward is zeroed.
		if(!_freeRide)
		if(transform.position.x < GameManager.currentTrack.borderLeft && _angle < 0.0f) _angle = 0;
		else if(transform.position.x > GameManager.currentTrack.borderRight && _angle > 0.0f) _angle = 0;

		float drivingSpeed = getSpeed();

		// With a floor of 5, the sideways rate never falls below the factor drivingSpeed/5 = 1.
		if(drivingSpeed < 5.0f) drivingSpeed = 5.0f;

		// Sideways motion uses the z component of the body's rotation quaternion, so the roll from
		// steering drifts the car. Forward motion uses the real speed.
		transform.Translate(45f * carBody.rotation.z * Time.deltaTime * steerRate * (drivingSpeed / 5f), 0, getSpeed() * Time.deltaTime);

		Vector3 tmp = carBody.localEulerAngles;
		tmp.z = _angle * 3.0f;
		tmp.y = _angle * 3.0f;
		tmp.x = 0;
		if(getGas() > 0.0f) {
			tmp.x = -getGas ();
		}
		// For shiftTime after an up-shift, and whenever braking, the pitch takes the brake value
		// instead of the gas value.
		if(Time.time - _lastShiftTime < shiftTime) {
			tmp.x = getBrake();
		}
		if(getBrake() > 0.0f) {
			tmp.x = getBrake();
		}

		tmp.x *= 1.2f;

		_rotationSpring = Quaternion.Euler(tmp);

		// Measured from z travel only. With a z step of 0.5 over 0.02 s, that gives 25.
		_setActualSpeed (Mathf.Abs (transform.position.z - _lastPosition.z) / Time.deltaTime);

		_lastPosition = transform.position;
	}
		
	/* Accessors */
	public float getGas() { return _gas; }
	public void setGas(float var) { _gas = var; }

	public float getBrake() { return _brake; }
	public void setBrake(float var) { _brake = var; }

	public float getSteeringAngle() { return _steering; }
	public void setSteeringAngle(float var) { _steering = var; }

	public float getNitro() { return _nitro; }
	public void setNitro(float var) { _nitro = var; }

	/* A held hand brake brakes at least as hard as its value */
	public void SetHandBrake(float var) { if(var > getBrake()) setBrake(var); }

	/// <summary>
	/// The same product as the rpm gain per second in _automatingGearShift, without the nitro
	/// factor.
	/// </summary>
	public float GetTorque() { return accelForce*_gearRatio()*_getGearPower(_getCurrentGear())*getGas(); }

	/* From then on the car holds full gas by itself */
	public void SetAutoPilot() { _autoPilot = true; }

	/* Free ride ignores the track borders */
	public void setFreeRide(bool var) { _freeRide = var; }

	/* Back to the starting state: gear 1, idle rpm, minSpeed, not finished */
	public void ResetState() {
		_changeGear(1);
		_setRpm(idleRpm);
		_setSpeed(minSpeed);
		setFinished(false);
		_decelerate();
	}

	/* Functions */
	private void _automatingGearShift() {

		// A manual up-shift request takes the whole step, so this step adds no rpm and sets no
		// speed.
		if(!isAutomatic() && _gearUpRequest) {
			_gearUp ();
			_gearUpRequest = false;
			return;
		}

		// Rpm climbs only under gas, below the limiter and after shiftTime since the last
		// up-shift.
		if(getGas () > 0f && Time.time-_lastShiftTime > shiftTime && _getRpm() < limiterRpm) {

			float boost = 1f;

			if(getNitro() > .0f && getNosFuel() > .0f) {
				boost = 1.8f;
				// Nitro burns 15 fuel per second, so fuel can end a step below zero.
				_setNosFuel(getNosFuel()-15f*Time.deltaTime);
			}

			// With fixedDeltaTime 0.02, accelForce 1000, ratio 2 and power 1, rpm gains 40 per
			// step, or 72 with nitro.
			_setRpm(_getRpm()+Time.fixedDeltaTime*accelForce*_gearRatio()*_getGearPower(_getCurrentGear())*boost);
		}

		// Speed is rpm/60/ratio*diffRatio. For 3000 rpm, ratio 2 and diffRatio 0.5, that gives
		// 12.5.
		_setSpeed(_getRpm()/60f*(1f/_gearRatio())*diffRatio);

		if(isAutomatic()) {
			_setRpm(Mathf.Clamp(_getRpm(), 0f, limiterRpm));
		}

		// _gearUp stamps _lastShiftTime, which blocks rpm gain for shiftTime.
		if(_getRpm() >= upShiftRpm && isAutomatic()) {
			_gearUp();
		}
	}

	void _decelerate() {
		if(!isAutomatic() && _gearDownRequest) {
			_gearDown();
			_gearDownRequest = false;
		}
			
		// Apply reverse acceleration force
		if(minSpeed < getSpeed()) {
			
			float gearV = -dragRate;
			if(getBrake () > 0.0f) gearV -= brakeRate;
			// Over the limiter, speed loses 5 more per second.
			if (_getRpm () > limiterRpm) gearV -= 5f;
			_setSpeed(getSpeed() + Time.fixedDeltaTime * gearV);
		}

		// This is the inverse of the speed formula in _automatingGearShift, so rpm stays consistent
		// with speed after drag.
		_setRpm(60*_gearRatio()*getSpeed()/diffRatio);

		if(isAutomatic()) {
			_setRpm(Mathf.Clamp(_getRpm(), 0f, limiterRpm));
		}
			
		// Manual mode can pass limiterRpm but stops at overRevRpm.
		_setRpm(Mathf.Clamp(_getRpm (), 0f, overRevRpm));

		if(_getRpm() <= lowShiftRpm && isAutomatic()) {
			
			_gearDown ();
		}
	}

	/* Shift gear up */
	void _gearUp() {
		// Gears are 1-based, from 1 up to gearRatios.Count.
		if(_getCurrentGear() < gearRatios.Count) {
			_changeGear(_getCurrentGear()+1);
			_lastShiftTime = Time.time;
		}
	}

	/* Shift gear down */
	void _gearDown() {
		if(_getCurrentGear() > 1) {
			_changeGear(_getCurrentGear()-1);
		}
	}

	/* Make it shift up */
	public void bUpGear() {
		_gearUpRequest = true;
	}

	/* Make it shift down */
	public void bDownGear() {
		_gearDownRequest = true;
	}

	/* Shift gear */
	void _changeGear(int _gear) { _currentGear = _gear; }
	public int _getCurrentGear() { return _currentGear; }

	public float _gearRatio() { return _getGearRatio(_getCurrentGear()); }

	/// <summary>
	/// Turns the 1-based gear into a list index. A gear outside the list gives 1.
	/// </summary>
	public float _getGearPower(int _gear) {
		int gear = _gear - 1;
		if(gear >= 0 && gear < gearPowers.Count)
			return gearPowers[gear];
		// Default
		return 1f;
	}

	public float _getGearRatio(int _gear) {
		int gear = _gear - 1;
		if(gear >= 0 && gear < gearRatios.Count)
			return gearRatios[gear];
		// Default
		return 1f;
	}

	public void matchSpeed() {
		StartCoroutine (matchSpeedRoutine());
	}

	/// <summary>
	/// Waits two physics steps so that FixedUpdate has updated the measured speed before it is
	/// read.
	/// </summary>
	private IEnumerator matchSpeedRoutine() {
		yield return new WaitForFixedUpdate();
		yield return new WaitForFixedUpdate();

		_setSpeed(getActualSpeed());

		if(isAutomatic ()) {
			// Pick the first gear that keeps the RPM under the limiter
			for(int idx = 1; idx <= gearRatios.Count; idx++) {
				float rpm = 60f * _getGearRatio(idx) * getSpeed () / diffRatio;

				if(rpm > 0 && rpm < limiterRpm) {
					_changeGear(idx);
					_setRpm(rpm);
					break;
				}
			}
		} else {
			float rpm = 60f * _getGearRatio(_getCurrentGear()) * getSpeed () / diffRatio;

			if(rpm > 0 && rpm < overRevRpm) {
				_setRpm(rpm);
			}
		}
	}

	/// <summary>
	/// A call made while a sync is in progress is dropped.
	/// </summary>
	public void syncPosition(float x, float z, float speed) {
		if(!isRepositioning ()) {
			StartCoroutine(syncPositionRoutine(x, z, speed));
		}
	}

	private IEnumerator syncPositionRoutine(float x, float z, float speed) {

		_setRepositioning(true);

		yield return new WaitForFixedUpdate ();
		yield return new WaitForFixedUpdate ();

		Vector3 tmpPos = transform.position;
		tmpPos.x = x;
		tmpPos.z = z;
		transform.position = tmpPos;

		// The speed argument is in km/h, so 90 becomes 25.
		_setSpeed (speed / 3.6f);

		if(isAutomatic ()) {
			// Pick the first gear that keeps the RPM under the limiter
			for(int idx = 1; idx <= gearRatios.Count; idx++) {
				float rpm = 60f * _getGearRatio(idx) * getSpeed () / diffRatio;

				if(rpm > 0 && rpm < limiterRpm) {
					_changeGear(idx);
					_setRpm(rpm);
					break;
				}
			}
		} else {
			float rpm = 60f * _getGearRatio(_getCurrentGear()) * getSpeed () / diffRatio;

			if(rpm > 0 && rpm < overRevRpm) {
				_setRpm(rpm);
			}
		}

		_setRepositioning(false);
	}

	/* Repositioning state */
	void _setRepositioning(bool _value) { _repositioning = _value; }
	public bool isRepositioning() { return _repositioning; }

	/* Set Driving Speed */
	void _setSpeed(float _value) { _speed = _value; }
	public float getSpeed() { return _speed; }

	/* Speed measured from the movement */
	void _setActualSpeed(float _value) { _actualSpeed = _value; }
	public float getActualSpeed() { return _actualSpeed; }

	/* Set RPM*/
	void _setRpm(float _value) { _rpm = _value; }
	public float _getRpm() { return _rpm; }

	/* Smoothed RPM */
	void _setSmoothRpm(float _value) { _smoothRpm = _value; }
	public float getSmoothRpm() { return _smoothRpm; }

	public void setFinished(bool _value) { _finished = _value; }
	public bool isFinished() { return _finished; }

	void _setNosFuel(float _var) { _nosFuel = _var; }
	public float getNosFuel() { return _nosFuel; }

	public bool isAutomatic() { return GearMode.IsAutomatic (); }

	public void nosup() {
		// A negative fuel value, left by the nitro burn in _automatingGearShift, is reset before the
		// 4-unit refill; the result is capped at maxNos.
		if(getNosFuel() < 0)
			_setNosFuel (0.0f);

		_setNosFuel (getNosFuel () + 4.0f);

		if(getNosFuel () > maxNos)
			_setNosFuel (maxNos);
	}

	public void fillNos() {
		_setNosFuel (maxNos);
	}
}
