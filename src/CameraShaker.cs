using UnityEngine;

/// <summary>
/// Offsets the camera around wherever FollowCam put it: the last offset is taken off in Update,
/// before FollowCam's coroutine moves the camera, and a new one is added in LateUpdate.
/// </summary>
public class CameraShaker : MonoBehaviour {

	public float duration = 0.5f;

	private float radius;
	private float timeLeft;
	private Vector3 offset;

	public void Shake(float radius) {
		// A weaker shake does not cut short a stronger one still dying away.
		if (radius < CurrentRadius)
			return;
		this.radius = radius;
		timeLeft = duration;
	}

	float CurrentRadius {
		get { return radius * Mathf.Clamp01(timeLeft / duration); }
	}

	void Update() {
		transform.position -= offset;
		offset = Vector3.zero;
	}

	void LateUpdate() {
		if (timeLeft <= 0)
			return;
		timeLeft -= Time.deltaTime;
		offset = (Vector3)(Random.insideUnitCircle * CurrentRadius);
		transform.position += offset;
	}
}
