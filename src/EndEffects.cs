using UnityEngine;

public class EndEffects : MonoBehaviour {

	public GameObject[] activateOnTrigger;
	public bool triggered;

	public void Trigger() {
		triggered = true;
		// Activated first, so particle systems inside them play too.
		foreach (GameObject go in activateOnTrigger)
			go.SetActive(true);
		foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
			ps.Play();
	}
}
