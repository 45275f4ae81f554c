/*
 * Each frame, turns emission on for every listed particle system while the body moves faster than
 * 1, and off otherwise.
 */
using UnityEngine;

public class TricycleParticleTrails : MonoBehaviour {
	
	private const float velocityThreshold = 1f;
	
	public ParticleSystem[] particleSystems;
	
	private void Update () {
		float velocity = rigidbody.velocity.magnitude;
		bool emit = velocity > velocityThreshold;
		for (int i = 0; i < particleSystems.Length; i++) {
		    particleSystems[i].enableEmission = emit;	
		}
	}
}
