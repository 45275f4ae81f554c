using UnityEngine;

/// <summary>
/// Scene singleton playing the game's sound effects by clip name through its AudioSource.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class SFXManager : MonoBehaviour {
	private static SFXManager instance;

	public static SFXManager Instance {
		get { return instance; }
	}

	public AudioClip[] clips = new AudioClip[0];

	void Awake () {
		instance = this;
	}

	public void PlayOneTime (string name) {
		PlayOneTime(name, 1f, 1f);
	}

	/// <summary>
	/// The pitch is set on the shared AudioSource, so it also applies to sounds still playing.
	/// </summary>
	public void PlayOneTime (string name, float volume, float pitch) {
		AudioClip clip = GetClip(name);
		if (clip == null) {
			Debug.LogWarning("SFXManager: no sound effect named " + name);
			return;
		}

		audio.pitch = pitch;
		audio.PlayOneShot(clip, volume);
	}

	AudioClip GetClip (string name) {
		for (int i = 0; i < clips.Length; i++) {
			if (clips[i] != null && clips[i].name == name) {
				return clips[i];
			}
		}
		return null;
	}
}
