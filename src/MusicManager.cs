using UnityEngine;

/// <summary>
/// Scene singleton for the music: the title track loops in the menus, in-game the playlist plays
/// track after track in shuffled order.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class MusicManager : MonoBehaviour {
	private const string muteKey = "MusicMuted";

	private static MusicManager instance;

	public static MusicManager Instance {
		get { return instance; }
	}

	public AudioClip titleTrack;
	public AudioClip[] tracks = new AudioClip[0];

	// Name of the clip playing now.
	public string currentTrack = string.Empty;

	// order[i] is the index into tracks of the i-th entry of the playlist.
	private int[] order;
	private int playlistPosition;
	private bool playingPlaylist;

	public bool Mute {
		get { return audio.mute; }
		set {
			audio.mute = value;
			PlayerPrefs.SetInt(muteKey, value ? 1 : 0);
		}
	}

	void Awake () {
		instance = this;

		order = new int[tracks.Length];
		for (int i = 0; i < order.Length; i++) {
			order[i] = i;
		}

		audio.mute = PlayerPrefs.GetInt(muteKey, 0) == 1;
	}

	void Start () {
		Play(titleTrack);
	}

	void Update () {
		// A muted source keeps playing, so the playlist moves on while muted too.
		if (playingPlaylist && !audio.isPlaying) {
			PlayEntry((playlistPosition + 1) % order.Length);
		}
	}

	public void Shuffle () {
		for (int i = order.Length - 1; i > 0; i--) {
			int j = Random.Range(0, i + 1);
			int swap = order[i];
			order[i] = order[j];
			order[j] = swap;
		}
	}

	public int getNewEntryPoint () {
		return Random.Range(0, order.Length);
	}

	public void beginPlayback (int entryPoint) {
		if (order.Length == 0) {
			return;
		}
		PlayEntry(entryPoint);
	}

	/// <summary>
	/// Plays one clip on a loop and leaves the playlist.
	/// </summary>
	public void Play (AudioClip clip) {
		playingPlaylist = false;
		audio.loop = true;
		StartClip(clip);
	}

	void PlayEntry (int position) {
		playingPlaylist = true;
		playlistPosition = position;
		audio.loop = false;
		StartClip(tracks[order[position]]);
	}

	void StartClip (AudioClip clip) {
		audio.Stop();
		audio.clip = clip;
		currentTrack = clip.name;
		audio.Play();
	}
}
