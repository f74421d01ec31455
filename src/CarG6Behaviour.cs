/*
 * Each LateUpdate sets a car's light material intensity and four lens flares from the RoarCar's
 * Speed and battery, then divides every flare's brightness by the squared distance to the main
 * camera. The order matters: updateLights rewrites all four base brightnesses every frame before
 * attenuateFlares scales them, so the division does not compound from frame to frame.
 */
using UnityEngine;

public class CarG6Behaviour : MonoBehaviour
{
    public LensFlare leftFlare;

    public LensFlare rightFlare;

    public LensFlare farLeft;

    public LensFlare farRight;

    public Renderer mat;

    public int matNum;

    public float maxBright = 15.0f;

    public float minBright = 1.0f;

    private Material materialInstance;

    private RoarCar car;

    private void Start()
    {
        // RoarCar must be on the same object, because updateLights reads car.Speed without a null
        // check.
        car = GetComponent<RoarCar>();
        // Renderer.materials returns this renderer's own material instances, so intensity changes
        // affect only this car; matNum must be a valid index.
        materialInstance = mat.materials[matNum];
    }

    private void LateUpdate()
    {
        updateLights();
        attenuateFlares();
    }

    private void attenuateFlares()
    {
        // Without a game manager or main camera, the flares keep the unscaled brightness that
        // updateLights wrote.
        if (null == GameManager.getInstance())
        {
            return;
        }
        if (null == GameManager.getInstance().getMainCamera())
        {
            return;
        }
        // For example, a camera 5 units away gives sqrMag 25, so a maxBright of 15 becomes 0.6.
        Vector3 dist = GameManager.getInstance().getMainCamera().transform.position - transform.position;
        float sqrMag = dist.sqrMagnitude;
        if (null != leftFlare)
        {
            leftFlare.brightness = leftFlare.brightness / sqrMag;
        }
        if (null != rightFlare)
        {
            rightFlare.brightness = rightFlare.brightness / sqrMag;
        }
        if (null != farLeft)
        {
            farLeft.brightness = farLeft.brightness / sqrMag;
        }
        if (null != farRight)
        {
            farRight.brightness = farRight.brightness / sqrMag;
        }
    }

    private void updateLights()
    {
        if (null != materialInstance)
        {
            // Intensity is 3 only while Speed is positive; stopped or negative speeds turn it off.
            if (car.Speed > 0.0f)
            {
                materialInstance.SetFloat("_Intensity", 3.0f);
            }
            else
            {
                materialInstance.SetFloat("_Intensity", 0.0f);
            }
        }
        if (null != farLeft)
        {
            farLeft.brightness = maxBright;
        }
        if (null != farRight)
        {
            farRight.brightness = maxBright;
        }
        if (null != leftFlare)
        {
            if (car.Speed > 0.0f)
            {
                leftFlare.brightness = maxBright;
            }
            else
            {
                leftFlare.brightness = minBright;
            }
        }
        if (null != rightFlare)
        {
            if (car.Speed > 0.0f)
            {
                rightFlare.brightness = maxBright;
            }
            else
            {
                rightFlare.brightness = minBright;
            }
            // The right flare turns white when battery() is negative and red otherwise.
            if (car.battery() < 0.0f)
            {
                rightFlare.color = Color.white;
            }
            else
            {
                rightFlare.color = Color.red;
            }
        }
    }
}
