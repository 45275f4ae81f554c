/*
 * In FixedUpdate the ball is rolled, scaled and braked from the three input properties, which are
 * ignored while paused, ended or dying. The first nonzero input starts LevelTimer. Falling below
 * deathHeight marks the ball dying and, dieDelay seconds later, reloads the current level through
 * LevelManager.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class Player : MonoBehaviour {

	public enum PlayerProperty { TorqueInput, ScaleInput, BrakeInput, Scale, Velocity, AngularVelocity }

	private const float dieDelay = 1f;

	public float maxVelocity = 14;
	// The engine's default of 7 rad/s is too slow for a small ball rolling at maxVelocity.
	public float maxAngularVelocity = 60;
	// Sideways acceleration while rolling; the spin follows as rollForce / radius.
	public float rollForce = 10;
	public float scaleSpeed = 1;
	public float minScale = 0.5f;
	public float maxScale = 2;
	// Fraction of spin and roll taken away per second at full brake.
	public float brakeStrength = 5;
	public float deathHeight = -20;
	public GameObject stars;

	public bool firstMoveDone;
	public bool ended;
	public bool dying;

	private bool died;
	private bool pauzed;

	public float TorqueInput { get; set; }
	public float ScaleInput { get; set; }
	public float BrakeInput { get; set; }

	public float Scale {
		get { return transform.localScale.x; }
	}

	public float Velocity {
		get { return rigidbody.velocity.magnitude; }
	}

	public float AngularVelocity {
		get { return rigidbody.angularVelocity.z; }
	}

	public bool Died {
		get { return died; }
	}

	void Awake() {
		// Set once here, so changing maxAngularVelocity later in the Inspector has no effect on
		// the rigidbody.
		rigidbody.maxAngularVelocity = maxAngularVelocity;
	}

	void FixedUpdate() {
		bool controllable = !pauzed && !ended && !dying;
		float torqueInput = controllable ? TorqueInput : 0;
		float scaleInput = controllable ? ScaleInput : 0;
		float brakeInput = controllable ? BrakeInput : 0;

		// Only input that is actually applied counts, so keys held during a pause don't start the
		// timer.
		if (!firstMoveDone && (torqueInput != 0 || scaleInput != 0 || brakeInput != 0)) {
			firstMoveDone = true;
			LevelTimer.Instance.StartTimer();
		}

		// The cap only stops new push; speed gained by falling may still exceed maxVelocity.
		if (torqueInput != 0 && Velocity < maxVelocity) {
			// A unit sphere: rolling right (+x) spins clockwise, which is negative about z.
			float radius = 0.5f * Scale;
			rigidbody.AddForce(Vector3.right * torqueInput * rollForce, ForceMode.Acceleration);
			rigidbody.AddTorque(Vector3.back * torqueInput * rollForce / radius, ForceMode.Acceleration);
		}

		if (scaleInput != 0) {
			// Time.deltaTime inside FixedUpdate is the fixed step. Example: scale 1, input 1,
			// speed 1, step 0.02 gives 1.02, clamped to 0.5..2.
			float scale = Mathf.Clamp(Scale + scaleInput * scaleSpeed * Time.deltaTime, minScale, maxScale);
			transform.localScale = Vector3.one * scale;
		}

		if (brakeInput > 0) {
			// Example: brakeStrength 5 and step 0.02 give factor 0.9. Only x is slowed, so falling
			// speed stays.
			float factor = Mathf.Clamp01(1 - brakeInput * brakeStrength * Time.deltaTime);
			rigidbody.angularVelocity = rigidbody.angularVelocity * factor;
			Vector3 velocity = rigidbody.velocity;
			velocity.x *= factor;
			rigidbody.velocity = velocity;
		}

		// dying is set at once so Die is scheduled only one time per fall.
		if (!pauzed && !dying && transform.position.y < deathHeight) {
			dying = true;
			Invoke("Die", dieDelay);
		}
	}

	void Die() {
		died = true;
		LevelManager.Instance.LoadLevel(LevelManager.Instance.CurrentLevel);
	}

	public void Pauze() {
		pauzed = true;
		rigidbody.Pauze();
	}

	public void UnPauze() {
		pauzed = false;
		rigidbody.UnPauze();
	}
}
