/*
 * On each collision enter or stay callback, emits a spark at the first contact and plays the
 * speed-up sound. This happens only when the body moves faster than 14 and up or W is held.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class PlayerCollisionSparks : MonoBehaviour {

	private const float inheritVelocity = 0.3f;
	private const float randomnessDegrees = 15f;
	
	private const float minTorque = 0.5f;
	private const float minVelocity = 14f;
	
	public AudioClip speedUpSound;
	
	private Player player;
	private Rigidbody playerbody;
	
	private ParticleSystem sys;
	private float startSize;
	private float startLifetime;
	private Color startColor;
	
	
	private void Start() {
		player = GameObject.FindGameObjectWithTag("Player").GetComponent<Player>();
		playerbody = player.rigidbody;
		
		PlayerCollisionHandler collisionHandler = player.GetComponent<PlayerCollisionHandler>();
		collisionHandler.OnCollisionEnterEvent += OnCollision;
		collisionHandler.OnCollisionStayEvent += OnCollision;
		
		sys = GetComponent<ParticleSystem>();
		startSize = sys.startSize;
		startLifetime = sys.startLifetime;
		startColor = sys.startColor;
	}
	
	private void FixedUpdate() {
		
		// dirty: don't rotate with parent
		transform.parent = null;
		
		// dirty: don't scale with parent
		transform.localScale = Vector3.one;
		
		// dirty: reset parent
		transform.parent = player.transform;
	}
	
	private void OnCollision(Collision collision) {
		ContactPoint contact = collision.contacts[0];	
		Vector3 velocity = playerbody.velocity;
        	// Squared values are compared (14 squared is 196), so no square root is needed.
        	if(velocity.sqrMagnitude > minVelocity*minVelocity) {
			if ( Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W)) {
				Vector3 particleVelocity = playerbody.velocity * inheritVelocity;
				// Sparks take 30% of the body's velocity, turned by up to 15 degrees either way
				// about z.
				float particleAngle = (Random.value - 0.5f) * 2f * randomnessDegrees;
				particleVelocity = Quaternion.AngleAxis(particleAngle, Vector3.forward) * particleVelocity;
			    sys.Emit(contact.point, particleVelocity, startSize*playerbody.transform.localScale.x, startLifetime, startColor);
				// Stay callbacks also arrive here, so the sound can play on every physics step of
				// a lasting contact.
				audio.PlayOneShot(speedUpSound);
            }
		}
    }
}
