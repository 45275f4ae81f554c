/*
 * Each frame, turns emission on for every listed particle system while the body moves faster than
 * 2, and off otherwise or once the Player is dying.
 */
using UnityEngine;

public class PlayerParticleTrails : MonoBehaviour {
	
	private const float velocityThreshold = 2f;
	
	public ParticleSystem[] particleSystems;
	
	private void Update () {
		float velocity = rigidbody.velocity.magnitude;
        bool emit = velocity > velocityThreshold;
        if (GetComponent<Player>().dying) emit = false;
		for (int i = 0; i < particleSystems.Length; i++) {
		    particleSystems[i].enableEmission = emit;	
		}
	}
}
