/*
 * Seconds of frame time are counted while running: StartTimer and Stop gate the sum in Update, and
 * Reset zeroes it without stopping it.
 */
using UnityEngine;

public class LevelTimer : MonoBehaviour {

	public static LevelTimer Instance { get; private set; }

	private bool running;
	private float elapsed;

	public float Elapsed {
		get { return elapsed; }
	}

	void Awake() {
		Instance = this;
	}

	void Update() {
		if (running)
			elapsed += Time.deltaTime;
	}

	public void StartTimer() {
		running = true;
	}

	public void Stop() {
		running = false;
	}

	public void Reset() {
		elapsed = 0;
	}
}
