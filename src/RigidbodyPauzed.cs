/*
 * Freezes a body by saving its motion and making it kinematic, then restores it on unpause. The
 * extension methods add this component on first pause, so any rigidbody can call Pauze and
 * UnPauze.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class RigidbodyPauzed : MonoBehaviour {

    private bool pauzed = false;
    private bool kinematic;
    private bool sleeping;
    private Vector3 velocity;
    private Vector3 angularVelocity;

    public void Pauze() {
        // Repeat calls are ignored until UnPauze, so the first saved state is kept.
        if (!pauzed) {
            kinematic = rigidbody.isKinematic;
            // A body that was already kinematic is left as it is and only marked paused.
            if (!kinematic) {
                sleeping = rigidbody.IsSleeping();
                velocity = rigidbody.velocity;
                angularVelocity = rigidbody.angularVelocity;
                rigidbody.Sleep();
                rigidbody.isKinematic = true;
            }
            pauzed = true;
        }
    }

    public void UnPauze() {
        if (pauzed) {
            if (!kinematic) {
                rigidbody.isKinematic = false;
                // A body that was asleep when paused is not woken, but its saved velocities are
                // still restored.
                if (!sleeping) {
                    rigidbody.WakeUp();
                }
                rigidbody.velocity = velocity;
                rigidbody.angularVelocity = angularVelocity;
            }
            pauzed = false;
        }
    }
}
public static class RigidbodyPauzeExtension {
    public static void Pauze(this Rigidbody body) {
        RigidbodyPauzed script = body.gameObject.GetComponent<RigidbodyPauzed>();
        if (script == null) {
            script = body.gameObject.AddComponent<RigidbodyPauzed>();
        }
        script.Pauze();
    }
    public static void UnPauze(this Rigidbody body) {
        RigidbodyPauzed script = body.gameObject.GetComponent<RigidbodyPauzed>();
        // A body that was never paused has no component, so nothing happens.
        if (script != null) {
            script.UnPauze();
        }
    }
}
