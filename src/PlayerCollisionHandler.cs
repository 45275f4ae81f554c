/*
 * Relays the body's collision enter, stay and exit callbacks as events, which the smoke and sparks
 * effects subscribe to. On entry it also plays a sound chosen by the name of the object hit. Each
 * physics step it compares the current velocity with a decaying velocity sum and asks for a camera
 * shake when the direction turns sharply.
 */
using UnityEngine;
#pragma warning disable 0618

public class PlayerCollisionHandler : MonoBehaviour {
	
	private const float shakeAmount = 0f;
	
	private const float shakeScaleThreshold = 0.1f;
	private const float shakeVelocityThreshold = 0.2f;
	private const float collisionDirectionThreshold = 0.5f;
	private const string lineName = "Line";
	private const string ballName = "Ball light";
	private const string transporterName = "Transporter Thingy";
	
	public delegate void CollisionDelegate(Collision collision);

	public event CollisionDelegate OnCollisionEnterEvent;
	public event CollisionDelegate OnCollisionStayEvent;
	public event CollisionDelegate OnCollisionExitEvent;
	
	private float impactSpeed;
    private float volume;
    private float maxVelocity;
	
    private bool collisionWithObject;
	
	private Player player;
	private CameraShaker camshaker;
	
	// use to weigh the velocity so collisions can look more convincing
	private Vector3 weightedAverageVelocity = Vector3.zero;
	
	
    private void Start() {

		player = GetComponent<Player>();
		
		Camera cam = Camera.main;
		camshaker = cam.GetComponent<CameraShaker>();
		
		// Volume peaks at 20% above the player's top speed: with a top speed of 10, an impact at 6
		// plays at 0.5.
		maxVelocity = player.maxVelocity * 1.2f;
		
	}
	
	private void FixedUpdate() {
		
		// Both vectors are normalized, so only direction counts. A dot below 0.5 means the
		// velocity has turned more than 60 degrees from the recent average.
		float directionAlignment = Vector3.Dot(weightedAverageVelocity.normalized, rigidbody.velocity.normalized);
		if(directionAlignment < collisionDirectionThreshold && player.Scale > shakeScaleThreshold) {
			float shakeStrength = player.Scale * shakeAmount * rigidbody.velocity.magnitude;
			camshaker.Shake(shakeStrength);
		}
		// Old velocities fade by a tenth each step. At a steady velocity the sum nears ten times
		// that velocity in the same direction.
		weightedAverageVelocity = weightedAverageVelocity * 0.9f + rigidbody.velocity;
	}
	
	private void OnCollisionEnter(Collision collision) {
		
		// The sound plays before the event, so subscribers run after it.
		CollisionSound (collision);
		
		if(OnCollisionEnterEvent != null) {
			OnCollisionEnterEvent(collision);
		}
	}
	
	private void OnCollisionStay(Collision collision) {
		
		if(OnCollisionStayEvent != null) {
			OnCollisionStayEvent(collision);
		}
	}
	
	private void OnCollisionExit(Collision collision) {
		
		if(OnCollisionExitEvent != null) {
			OnCollisionExitEvent(collision);
		}
	}
	
	private float GetCollisionVelocity(Collision collision) {
		// find the contact point
        Vector3 contactpoint = Vector3.zero;
        if(collision.contacts.Length > 0) {
            int i = 0;
            for(; i < collision.contacts.Length; i++)
                contactpoint += collision.contacts[i].point;
            // Dividing by the contact count averages the points. With no contacts the point stays
            // at the world origin.
            contactpoint /= i;
        }
        // find the direction from the ball centre to the contact point
        Vector3 direction = contactpoint - transform.position;
        // The absolute dot product with the velocity is the speed along the line to the contact,
        // so grazing hits score low.
        direction.Normalize();
			
		// good enough
        return Mathf.Abs(Vector3.Dot(direction, rigidbody.velocity));
	}
  
    void CollisionSound(Collision collision) {
        switch (collision.gameObject.name) {
        case ballName:
            if (SFXManager.Instance != null)
            {
                SFXManager.Instance.PlayOneTime("BallT");
            }
            break;
        case lineName:
            impactSpeed = GetCollisionVelocity(collision);
						// The impact speed as a part of maxVelocity, clamped to 0..1.
						volume = Mathf.InverseLerp(0,maxVelocity,impactSpeed);
						if (SFXManager.Instance != null)
						{
		                SFXManager.Instance.PlayOneTime("Bounce", volume, 1.0f);
						}
						break;
        default:
            break;

        }
      }


}
