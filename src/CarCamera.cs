/*
 * Chase camera that, after all Update calls, places itself distance behind the followed transform
 * along a smoothed yaw, at a smoothed height clamped to a band above the target, and copies the
 * target's full rotation.
 */
using UnityEngine;

public class CarCamera : MonoBehaviour
{
    public Transform follow;

    public float distance;

    public float height;

    private float record_dist;

    public float heightDamping = 2;

    public float rotationDamping = 3;

    public float minHeight = 1.14f;

    public float maxHeight = 1.34f;

    private void LateUpdate()
    {
        if (null == follow)
        {
            return;
        }
        if (follow.position.x > record_dist)
        {
            record_dist = follow.position.x;
        }
        Vector3 currentPosition = follow.position;
        float wantedRotationAngle = follow.eulerAngles.y;
        float wantedHeight = currentPosition.y + height;
        float currentRotationAngle = transform.eulerAngles.y;
        float currentHeight = transform.position.y;
        // Damping times deltaTime is the fraction of the gap closed each frame; rotationDamping 3
        // at 60 fps closes 5% per frame, and LerpAngle goes the short way around 360°.
        currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);
        currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping * Time.deltaTime);
        // The height above the target is clamped to [minHeight, maxHeight]; with the defaults, a
        // camera 2 units above the target is pulled down to 1.34, whatever height asks for.
        float currDistance = currentHeight - follow.position.y;
        if (currDistance < minHeight)
        {
            currentHeight = follow.position.y + minHeight;
        }
        else if (currDistance > maxHeight)
        {
            currentHeight = follow.position.y + maxHeight;
        }
        Quaternion currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);
        Vector3 pos = currentPosition;
        pos -= currentRotation * Vector3.forward * distance;
        pos.y = currentHeight;
        transform.position = pos;
        // Position follows the smoothed yaw, but rotation snaps to the target's full rotation,
        // including pitch and roll.
        transform.rotation = follow.rotation;
    }
}
