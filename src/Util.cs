/*
 * SmoothStep eases each vector component on its own. InvokeNextFrame runs an action from a
 * coroutine on the given behaviour one frame later.
 */
using System.Collections;
using UnityEngine;

public static class Util {

	public static Vector3 SmoothStep(Vector3 from, Vector3 to, float t) {
		return new Vector3(
			Mathf.SmoothStep(from.x, to.x, t),
			Mathf.SmoothStep(from.y, to.y, t),
			Mathf.SmoothStep(from.z, to.z, t));
	}
}

public static class MonoBehaviourExtensions {

	public static void InvokeNextFrame(this MonoBehaviour behaviour, System.Action action) {
		behaviour.StartCoroutine(NextFrame(action));
	}

	static IEnumerator NextFrame(System.Action action) {
		// Resumes on the next frame. A coroutine stops if its behaviour's object is deactivated or
		// destroyed, and then the action never runs.
		yield return null;
		action();
	}
}
