/*
 * Makes the object trail the parent body on a damped spring in FixedUpdate, optionally holding its
 * starting rotation. The gap is capped at maxDistance first: a 4-unit gap is cut to 2.5 by moving
 * the object closer.
 */
using UnityEngine;

public class PlayerBounceThingy : MonoBehaviour {

	public Rigidbody parent;
	
	public bool fixedRotation = true;
	
	public float springConstant = 5;
	public float friction = 0.1f;
	public float maxDistance = 2.5f;
	
	private Vector3 position;
	private Vector3 velocity;
	private Vector3 acceleration;
	
	private Quaternion targetRotation;

	public void Start () {
		position = transform.position;
		targetRotation = transform.rotation;
		acceleration = velocity = Vector3.zero;
	}
	
	void FixedUpdate () {
		if(fixedRotation) {
			transform.rotation = targetRotation;
		}
		
		Vector3 targetPosition = parent.transform.position;
		
		Vector3 displacement = targetPosition - position;
		if(displacement.magnitude > maxDistance) {
			displacement = displacement.normalized * maxDistance;
			position = targetPosition - displacement;
		}
		
		// At friction 0.1 the velocity keeps 90% per step, and it is added to position as a
		// per-step displacement.
		velocity = (1f - friction) * velocity;
		acceleration = springConstant * displacement;
		velocity += acceleration * Time.fixedDeltaTime;
		position += velocity;
		
		transform.position = position;
	}
	
}
