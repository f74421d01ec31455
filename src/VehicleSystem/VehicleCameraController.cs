/*
 * Places a camera behind a target along its smoothed horizontal velocity. Update blends the
 * heading, and LateUpdate positions and aims the camera. Higher speed widens the field of view and
 * shortens the distance. A raycast pulls the camera in front of any obstacle.
 */
using UnityEngine;

namespace VehicleSystem {
	public class VehicleCameraController : MonoBehaviour {
		public Transform target;
		public float height = 1f;
		public float distance_min = 3f;
		public float lerpingRate = 3f;
		public float distance_max = 4f;

		public LayerMask collisionLayer = 0;

		RaycastHit hitInfo = new RaycastHit();
		private Vector3 vel = Vector3.zero;
		private LayerMask clipCheck = -1;

		private Vector3 direction = Vector3.zero;

		void Start() {
			// The raycast tests every layer outside collisionLayer. With the default of 0, that is
			// every layer.
			clipCheck = ~collisionLayer;
		}

		// Update is called once per frame
		void Update () {
			Vector3 newvel = target.root.GetComponent<Rigidbody>().velocity;

			// A nearly stopped target sets the blend rate to 0, which freezes the heading.
			if (target.root.GetComponent<Rigidbody>().velocity.magnitude < .01)    // 정지상태라면
			{
				lerpingRate = 0;
			}
			else    // 움직이고 있다면
			{
				lerpingRate = 3f;
			}

			direction = Vector3.Lerp(vel, newvel, lerpingRate * Time.deltaTime);
			direction.y = 0f;

			vel = direction;
		}

		void LateUpdate() {
			// Speed 60 gives factor 1. At speed 30 the factor is 0.5, so the field of view is 52.5
			// and the distance 7.
			float speedFactor = Mathf.Clamp01 (target.root.GetComponent<Rigidbody>().velocity.magnitude/60);

			if(speedFactor < .01f)
				speedFactor = .01f;

			GetComponent<Camera>().fieldOfView = Mathf.Lerp(40, 65, speedFactor);
			float smoothedDistance = Mathf.Lerp(7.5f, 6.5f, speedFactor);

			// A zero heading stays zero when normalized, which puts the camera at the aim point.
			direction = direction.normalized;

			// Default position
			Vector3 midv3 = target.position + (Vector3.up * height);
			Vector3 desiredCameraPos = midv3 - (direction * smoothedDistance);
			desiredCameraPos.y = midv3.y;

			Vector3 midPos = desiredCameraPos - midv3;

			if (Physics.Raycast(midv3, midPos, out hitInfo, smoothedDistance, clipCheck)) {
				desiredCameraPos = hitInfo.point;
			}

			transform.position = desiredCameraPos;

			transform.LookAt(midv3);
		}
	}
}
