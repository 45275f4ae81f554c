/*
 * Pushes rigidbodies inside a trigger along the area's up axis and keeps its legacy particle
 * emitters matched to the area and the player. Start scales emission and lifetime to the area's
 * size and records initial particle sizes. LateUpdate rescales those sizes when the player's Scale
 * changes and writes the area's screen bounds into the particle materials. The trigger callbacks
 * maintain the list that FixedUpdate pushes.
 */
using UnityEngine;
using System.Collections.Generic;

public class ForceArea : MonoBehaviour 
{
	public Transform[] forceParticleSystems;
	public float force = 15;
	public float density = 0.2f;
	public float scaleFactor = 2;
	public float emittorSize=0.1f;
	public AnimationCurve scaleCurve;
	
	public ForceMode forceMode;
		
	/// <summary>
	/// Speed above which targets get no more force; Start picks it from the current level root's
	/// name.
	/// </summary>
	private float maxSpeed = 14f;

	private Player player;
	
	/// <summary>
	/// Holds one entry per entering collider, so a body with two colliders appears twice and each
	/// exit removes one entry.
	/// </summary>
	List< Rigidbody > targets = new List< Rigidbody >();
	float[] initialMinSize;
	float[] initialMaxSize;
	
	float cachedPlayerScale=1;
	
	void Start()
	{	print("finding player");
		player = (Player)(FindObjectOfType( typeof(Player) ));
		print("Player: " + player);

		if (LevelManager.Instance.currentLevelRoot.name.Contains("54"))
		{
			maxSpeed = 50;
		}
		else
		{
			maxSpeed = 14;
		}
		
		if (forceParticleSystems.Length == 0)
		{
			Debug.LogWarning( "ForceArea missing reference to particlesystem!", this );
			return;
		}

		{
			// i counts only transforms that have an emitter, so initial sizes are packed in
			// emitter order; UpdateParticleSystemScale skips the same transforms to read them
			// back.
			int i = 0;
			initialMinSize = new float[ forceParticleSystems.Length ];
			initialMaxSize = new float[ forceParticleSystems.Length ];
			foreach ( Transform t in forceParticleSystems )
			{
				if ( t.particleEmitter != null ) {
					ParticleEmitter emitter = t.particleEmitter;
					emitter.minEmission = transform.localScale.x * density * emitter.minEmission;
					emitter.maxEmission = transform.localScale.x * density * emitter.maxEmission;
					
					initialMinSize[i] = emitter.minSize;
					initialMaxSize[i] = emitter.maxSize;
					i++;
					
					InitializeEmittor( t );
				}
			}
		}
	}
	
	void InitializeEmittor( Transform particleSystemTransform )
	{
		ParticleEmitter emitter = particleSystemTransform.GetComponent< ParticleEmitter >();
		ParticleAnimator animator = particleSystemTransform.GetComponent< ParticleAnimator >();
		
		// Example: height 4, local z velocity 2, random z velocity 2 and damping 1 give 4 / (2 +
		// 1) = 4/3.
		float energy =  transform.localScale.y / ((emitter.localVelocity.z + emitter.rndVelocity.z * 0.5f) * animator.damping);
		
		emitter.minEnergy = emitter.maxEnergy = energy;
	}
	
	void OnTriggerEnter( Collider other )
	{
		targets.Add( other.attachedRigidbody );
	}
	
	void OnTriggerExit( Collider other )
	{
		targets.Remove( other.attachedRigidbody );
	}
	
	void FixedUpdate()
	{
		foreach ( Rigidbody target in targets )
		{
			// The return ends the whole loop for this step, so no target is pushed while the dead
			// player is in the list.
			if (target.tag == "Player" && target.GetComponent<Player>().Died)
				return;
			
			if ( target.velocity.magnitude < maxSpeed) {
				Vector3 moveForce = transform.up * force;
				target.AddForce( moveForce, forceMode );
			}
		}
	}
	
	Vector4 ViewToGraphics( Vector4 vec )
	{
		// Maps viewport 0..1 to -1..1 per component, e.g. 0.75 becomes 0.5; w, 0 from the Vector3,
		// becomes -1.
		return (vec - Vector4.one * 0.5f ) * 2f;
	}
	
	void LateUpdate()
	{
		// cachedPlayerScale starts at 1, so sizes are first rescaled only once the player's Scale
		// differs from 1.
		if ( cachedPlayerScale != player.Scale )
		{
			cachedPlayerScale = player.Scale;
			
			UpdateParticleSystemScale( player.Scale );
		}
		
		// Set the bounds for the materials of the neighbouring particlesystems
        Vector3 topLeft = transform.position + new Vector3(-transform.localScale.x * 0.5f, transform.localScale.y * 0.5f, 0);
        Vector3 bottomRight = transform.position + new Vector3(transform.localScale.x * 0.5f, -transform.localScale.y * 0.5f, 0);

        // Corners come from position plus half the local scale, ignoring rotation, and are
        // recomputed every frame since the camera moves.
        Vector4 viewportTopLeft = ViewToGraphics( Camera.main.WorldToViewportPoint( topLeft ) );
        Vector4 viewportBottomRight = ViewToGraphics( Camera.main.WorldToViewportPoint( bottomRight ) );

        foreach (Transform t in forceParticleSystems)
        {
            ParticleRenderer renderer = t.GetComponent< ParticleRenderer >();
            if (renderer)
            {
                // Set the bounds for each of the materials
                foreach (Material m in renderer.materials)
                {
                    m.SetVector("_TopLeft", viewportTopLeft);
					m.SetVector("_BottomRight", viewportBottomRight);
                }
            }
        }
	}
	
	void UpdateParticleSystemScale( float scale )
	{
		float curveScale = scaleCurve.Evaluate( scale );
		
		int i = 0;
		foreach ( Transform t in forceParticleSystems )
		{
			if ( t.particleEmitter != null ) {
				ParticleEmitter emitter = t.particleEmitter;
				// A curve value of 0.5 with scaleFactor at 2 gives three times the initial size.
				emitter.minSize = initialMinSize[i] * (1 + curveScale) * scaleFactor;
				emitter.maxSize = initialMaxSize[i] * (1 + curveScale) * scaleFactor;
				i++;
			}
		}
	}
}
