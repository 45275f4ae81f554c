/*
 * Each frame, computes a blend of the body's speed divided by 10, capped at 1.
 */
using UnityEngine;

public class PlayerSpinner : MonoBehaviour {

	private const float velocityThreshold = 2f;
	
	public GameObject spinner;
	
	private void Update () {
		float velocity = rigidbody.velocity.magnitude;
		float blend = velocity / 10f;
		if(blend > 1f) blend = 1f;

	}
}
