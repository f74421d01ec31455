/*
 * Drives a traffic car along world Z at a speed that eases down when a raycast finds something
 * ahead or after it has been hit, and eases back up to maxSpeed otherwise. FixedUpdate owns the
 * motion: it measures the speed actually covered from the position change and spins the wheels by
 * that amount. Update only mirrors the braking state onto the brake lights. A collision with a
 * layer 11 object, while the game manager has a player car, marks the car hit; that starts a shake
 * and blink sequence that later deactivates the object, and OnEnable clears the state when it is
 * enabled again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CarAI : MonoBehaviour
{
    public Transform frontLeftWheel;
    public Transform frontRightWheel;
    public Transform rearLeftWheel;

    public Transform rearRightWheel;

    public GameObject brakeLights;

    public GameObject blinkerLeft;

    public GameObject blinkerRight;

    public float maxSpeed = 10.0f;

    public float shakeAmount = 1.0f;

    private Vector3 lastPosition = Vector3.zero;

    private float currentVelocity = 0.0f;

    private bool obstacleAhead = false;

    private bool isHit = false;

    private float measuredSpeed = 0.0f;

    /// <summary>
    /// Set through setNumber and passed to Roar.TrafficSync.hitCar when this car is hit in
    /// multiplayer.
    /// </summary>
    private int number = 0;

    private void Start()
    {
        // The car starts at full speed instead of accelerating from rest.
        currentVelocity = maxSpeed;
        if (null != brakeLights)
        {
            brakeLights.SetActive(false);
        }
        setBlinkers(false);
    }

    private void Update()
    {
        if (null != brakeLights)
        {
            brakeLights.SetActive(obstacleAhead || isHit);
        }
    }

    private void FixedUpdate()
    {
        // Once the race has ended the car freezes, with no speed, wheel or measurement updates.
        if (GameManager.getInstance().getAI() == GameManager.AISpeed.MainRaceEnd)
        {
            return;
        }
        // The ray starts one unit above the pivot and points along world +Z rather than the car's
        // own facing, reaching 20 units.
        obstacleAhead = Physics.Raycast(transform.position + Vector3.up, Vector3.forward, 20.0f);
        if (obstacleAhead || isHit)
        {
            if (isHit)
            {
                // A hit car slows at 2 units/s² and a car with an obstacle ahead slows at 8, so
                // from a maxSpeed of 10 the obstacle case stops in 1.25 s and the hit case in 5 s.
                currentVelocity -= 2.0f * Time.fixedDeltaTime;
            }
            else
            {
                currentVelocity -= 8.0f * Time.fixedDeltaTime;
            }
            if (currentVelocity < 0.0f)
            {
                currentVelocity = 0.0f;
            }
        }
        else
        {
            // Acceleration is 3 units/s², so going from 0 back to a maxSpeed of 10 takes about 3.3
            // s.
            currentVelocity += 3.0f * Time.fixedDeltaTime;
            if (currentVelocity > maxSpeed)
            {
                currentVelocity = maxSpeed;
            }
        }
        transform.position += new Vector3(0.0f, 0.0f, currentVelocity * Time.fixedDeltaTime);
        // Speed is measured from the real Z change since the last step, so movement from other
        // sources counts too; for example, a velocity of 10 and a step of 0.02 move 0.2 units,
        // which measures as 10.
        setSpeed(Mathf.Abs(transform.position.z - lastPosition.z) / Time.fixedDeltaTime);
        rotateWheels();
        lastPosition = transform.position;
    }

    /// <summary>
    /// Resets hit state and the measured position so a pooled car that was deactivated after a
    /// crash can be reused.
    /// </summary>
    private void OnEnable()
    {
        isHit = false;
        // Without this, the first step after re-enabling would count the jump from the old
        // position as speed.
        lastPosition = transform.position;
        setBlinkers(false);
        if (null != brakeLights)
        {
            brakeLights.SetActive(false);
        }
    }

    private void rotateWheels()
    {
        // Each wheel turns about its local X axis by the measured speed in degrees per physics
        // step, so a speed of 10 gives 10 degrees per step.
        float us = getSpeed();
        if (null != frontLeftWheel)
        {
            frontLeftWheel.transform.Rotate(us, 0, 0);
        }
        if (null != frontRightWheel)
        {
            frontRightWheel.transform.Rotate(us, 0, 0);
        }
        if (null != rearLeftWheel)
        {
            rearLeftWheel.transform.Rotate(us, 0, 0);
        }
        if (null != rearRightWheel)
        {
            rearRightWheel.transform.Rotate(us, 0, 0);
        }
    }

    private void OnCollisionEnter(Collision col)
    {
        // Only layer 11 collisions count, and only while the game manager holds a player car.
        if (col.gameObject.layer == 11 && (null != GameManager.getInstance().playerCar))
        {
            bool hardHit = false;
            // A hit is hard when the player's Kmh is more than crashSpeed above this car's km/h;
            // for example, 120 against 36 (10 units/s × 3.6) is a difference of 84, which is hard
            // if crashSpeed is 50.
            if (GameManager.getInstance().playerCar.Kmh - speed() > GameManager.getInstance().crashSpeed())
            {
                hardHit = true;
            }
            // hit ignores repeat calls, but the reporting below runs on every qualifying
            // collision.
            hit();
            if (GameManager.CurrGameMode() == GameManager.enGameMode.Multiplayer)
            {
                // In multiplayer every qualifying collision deactivates the car at once; in single
                // player only a hard hit does.
                Roar.TrafficSync.hitCar(getNumber());
                GameManager.getInstance().addCollision();
                gameObject.SetActive(false);
            }
            else
            {
                GameManager.getInstance().trafficHit(hardHit);
                if (hardHit)
                {
                    gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Public, so other code can trigger the crash sequence; the isHit guard keeps it from starting
    /// twice.
    /// </summary>
    public void hit()
    {
        if (isHit)
        {
            return;
        }
        isHit = true;
        StartCoroutine(waitAndHit());
    }

    /// <summary>
    /// Two pitch-shake passes run, the second at half amplitude. Each pass steps i by 15·deltaTime
    /// up to 2π, so it lasts about 0.42 s. The angles are then restored, and after 2.5 s more the
    /// object is deactivated.
    /// </summary>
    IEnumerator waitAndHit()
    {
        Vector3 localEuler = transform.localEulerAngles;
        StartCoroutine(blink());
        GameManager.getInstance().showHitEffect(transform.position);
        for (float i = 0; i < Mathf.PI * 2.0f; i += Time.deltaTime * 15)
        {
            transform.localEulerAngles = new Vector3(localEuler.x + Mathf.Sin(i) * shakeAmount, localEuler.y, localEuler.z);
            yield return null;
        }
        for (float i = 0; i < Mathf.PI * 2.0f; i += Time.deltaTime * 15)
        {
            transform.localEulerAngles = new Vector3(localEuler.x + 0.5f * Mathf.Sin(i) * shakeAmount, localEuler.y, localEuler.z);
            yield return null;
        }
        // The sine loop stops at an arbitrary phase, so the exact starting angles are written back
        // here.
        transform.localEulerAngles = localEuler;
        yield return new WaitForSeconds(2.5f);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// There are 40 toggles at 0.4 s each, 16 s in total; both blinkers switch together, so the
    /// pattern is a hazard flash.
    /// </summary>
    IEnumerator blink()
    {
        setBlinkers(false);
        for (int i = 0; i < 40; i++)
        {
            setBlinkers(i % 2 == 0);
            yield return new WaitForSeconds(0.4f);
        }
        setBlinkers(false);
    }

    private void setBlinkers(bool play)
    {
        if (null != blinkerRight)
        {
            blinkerRight.SetActive(play);
        }
        if (null != blinkerLeft)
        {
            blinkerLeft.SetActive(play);
        }
    }

    private void setSpeed(float sp)
    {
        measuredSpeed = sp;
    }

    public float getSpeed()
    {
        return measuredSpeed;
    }

    /// <summary>
    /// Converts units per second to km/h with the factor 3.6, treating one unit as one metre.
    /// </summary>
    public float speed()
    {
        return getSpeed() * 3.6f;
    }

    public void setNumber(int num)
    {
        number = num;
    }

    public int getNumber()
    {
        return number;
    }
}
