/*
 * Emits smoke at the player's collision contacts while the player counts as braking. Each physics
 * step it keeps itself at unit world scale under the player. It also recomputes braking from the
 * body's angular acceleration about z, whether any key is held, and the blend weight PlayerBlend
 * wrote to its material. Start needs an object tagged Player that has a Player, a
 * PlayerCollisionHandler and a PlayerBlend in its children.
 */
using UnityEngine;

public class PlayerCollisionSmoke : MonoBehaviour {

	private const float inheritVelocity = -2f;
	private const float randomnessDegrees = 10f;
	
	private const float minTorque = 0.5f;
	private const float minVelocity = 5f;
	
	public float AccelerationDiffThreshold = 30.0f;
	
	public float AccelerationThreshold = 20.0f;
	public float speedBeforeBraking = 60.0f;
	
	private GUISkin skin;
	
	private Player player;
	private PlayerBlend playerBlend = null;
	private Rigidbody playerbody;
	
	private ParticleSystem sys;
	private float startSize;
	private float startLifetime;
	private Color startColor;
	
	private Vector3 angularAcceleration;
	private Vector3 lastAngularVelocity;
	public bool braking = false;
	
	[HideInInspector]
	public float blendWeightValue = 0;
	public float blendWeightThreshold = 0.4f;
	public bool blendWeight = false;
	
	private void Awake() {
		skin = new GUISkin();
		skin.label.normal.textColor = Color.white;
		skin.label.fontSize = 72;
	}
	
	private void Start() {
		player = GameObject.FindGameObjectWithTag("Player").GetComponent<Player>();
		playerbody = player.rigidbody;
        playerBlend = GameObject.FindGameObjectWithTag("Player").GetComponentInChildren<PlayerBlend>();
		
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
		
		braking = checkBraking();
	}
	
	private bool checkBraking() {

		#pragma warning disable 0618
		Vector3 angularVelocity = playerbody.angularVelocity;
		// Inside FixedUpdate, Time.deltaTime is the fixed step, so this is the change per second
		// since the last step.
		angularAcceleration = (playerbody.angularVelocity - lastAngularVelocity) / Time.deltaTime;
		lastAngularVelocity = playerbody.angularVelocity;

        blendWeightValue = playerBlend.gameObject.renderer.material.GetFloat("_BlendWeight");
  	    // Braking requires a low weight, at or below 0.4 by default.
  	    if (blendWeightValue <= blendWeightThreshold)
        {
 		   blendWeight = true;
        }
        else blendWeight = false;
		
		if(Mathf.Abs(angularAcceleration.z) >= AccelerationThreshold && Input.anyKey && blendWeight)
        {
            // Squared angular speed is compared, so the default 60 needs more than about 7.75
            // radians per second.
            if (angularVelocity.sqrMagnitude > speedBeforeBraking)
            {
                return true;   
            }
        }
		return false;
	}
	
    void OnGUI() {
			GUILayout.Label("blendweight: "+ blendWeightValue + "/" + blendWeightThreshold);
	}
	
	private void OnCollision(Collision collision) {
		ContactPoint contact = collision.contacts[0];	
		
		if(braking) {
				Vector3 particleVelocity = playerbody.velocity * inheritVelocity;
				// The angle falls between 170 and 190 degrees. The half turn about z cancels the
				// negative factor in x and y, so there the smoke moves with the body at twice its
				// speed, spread by up to 10 degrees.
				float particleAngle = (Random.value - 0.5f) * 2f * randomnessDegrees + 180f;
				particleVelocity = Quaternion.AngleAxis(particleAngle, Vector3.forward) * particleVelocity;
			    sys.Emit(contact.point, particleVelocity, startSize*playerbody.transform.localScale.x, startLifetime, startColor);
		}
    }
}
