// Stand-in for the engine's cameras, renderers, materials, assets, audio and particles
// (UnityEngine): they hold their values and count what was emitted or played; nothing is drawn
// or heard. What is played goes to Engine.Sounds for the host to print.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public partial class Camera : Behaviour
	{
		public float orthographicSize = 5, fieldOfView = 60, depth;
		public bool orthographic = true;
		public Rect rect = new Rect(0, 0, 1, 1);
		public Color backgroundColor = Color.black;
		public float aspect { get { return (float)Screen.width / Screen.height; } }
		public static Camera main
		{
			get { return Engine.Live().Where(g => g.tag == "MainCamera" && g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); }
		}
		/// <summary>
		/// Maps the point as if the camera were orthographic, looking along +z with no rotation,
		/// whatever orthographic, fieldOfView and rect hold; Unity applies the camera's own
		/// rotation and projection.
		/// </summary>
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 d = p - transform.position;
			return new Vector3(d.x / (2 * orthographicSize * aspect) + 0.5f, d.y / (2 * orthographicSize) + 0.5f, d.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = WorldToViewportPoint(p);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}
	}

	public partial class Material : Object
	{
		readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public Texture mainTexture;
		public Material(string name) { this.name = name; }
		public Material(Material source) { name = source.name; mainTexture = source.mainTexture; values = new Dictionary<string, object>(source.values); }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public void SetFloat(string property, float value) { values[property] = value; }
		public float GetFloat(string property) { return values.TryGetValue(property, out object v) ? (float)v : 0; }
		public void SetColor(string property, Color value) { values[property] = value; }
		public Color GetColor(string property) { return values.TryGetValue(property, out object v) ? (Color)v : Color.white; }
		public void SetVector(string property, Vector4 value) { values[property] = value; }
		public Vector4 GetVector(string property) { return values.TryGetValue(property, out object v) ? (Vector4)v : Vector4.zero; }
		/// <summary>
		/// Gives true here only once a value has been set under that name; Unity's HasProperty asks
		/// the material's shader, whether or not a value was set.
		/// </summary>
		public bool HasProperty(string property) { return values.ContainsKey(property); }
	}

	public partial class Renderer : Behaviour
	{
		public Material sharedMaterial;
		public Material[] sharedMaterials = new Material[0];
		bool instanced;
		/// <summary>Like the engine, the first read gives this renderer its own copy.</summary>
		public Material material
		{
			get
			{
				if (!instanced) { sharedMaterial = sharedMaterial == null ? new Material("Default") : new Material(sharedMaterial); instanced = true; }
				return sharedMaterial;
			}
			set { sharedMaterial = value; instanced = true; }
		}
		public Material[] materials
		{
			get { return sharedMaterials.Length > 0 ? sharedMaterials : new[] { material }; }
			set { sharedMaterials = value; }
		}
	}
	public partial class MeshRenderer : Renderer { }

	public partial class Texture : Object
	{
		public int width, height;
	}
	public partial class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; name = ""; }
	}
	public partial class TextAsset : Object
	{
		public readonly string text;
		public TextAsset(string text) { this.text = text; name = ""; }
	}
	public partial class TextMesh : Component
	{
		public string text;
	}

	public sealed partial class AudioClip : Object
	{
		public float length { get; private set; }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	public partial class AudioListener : Behaviour { }

	public partial class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1;
		public bool mute, loop, playOnAwake;
		bool playing;
		float startedAt;
		/// <summary>
		/// Gives real seconds since Play, not scaled by pitch and not wrapped for a looping clip;
		/// Unity reports the playback position within the clip.
		/// </summary>
		public float time { get { return playing ? Time.realtimeSinceStartup - startedAt : 0; } set { startedAt = Time.realtimeSinceStartup - value; } }
		public bool isPlaying { get { return playing && clip != null && (loop || time < clip.length); } }
		public void Play()
		{
			playing = true;
			startedAt = Time.realtimeSinceStartup;
			Engine.Sounds.Add("music " + (clip == null ? "none" : clip.name) + (mute ? " (muted)" : ""));
		}
		public void Stop() { playing = false; }
		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1); }
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			Engine.Sounds.Add("sound " + (clip == null ? "none" : clip.name) + " volume " + (volume * volumeScale).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture)
				+ (pitch != 1 ? " pitch " + pitch.ToString(System.Globalization.CultureInfo.InvariantCulture) : "") + (mute ? " (muted)" : ""));
		}
	}

	public partial class ParticleSystem : Component
	{
		public bool enableEmission = true, playOnAwake = true, loop = true;
		public float startSize = 1, startLifetime = 5, startSpeed = 5, emissionRate = 10;
		public Color startColor = Color.white;
		public int emitted;
		bool playing;
		public bool isPlaying { get { return playing; } }
		/// <summary>
		/// Counts every particle emitted until Clear, since none die here and Play emits nothing
		/// over time; Unity's particleCount gives only the particles alive now.
		/// </summary>
		public int particleCount { get { return emitted; } }
		public void Play() { playing = true; }
		public void Stop() { playing = false; }
		public void Clear() { emitted = 0; }
		public void Emit(int count) { emitted += count; }
		public void Emit(Vector3 position, Vector3 velocity, float size, float lifetime, Color color) { emitted++; }
	}

	public partial class ParticleEmitter : Component
	{
		public bool emit = true;
		public float minSize = 0.1f, maxSize = 0.1f, minEnergy = 3, maxEnergy = 3, minEmission = 50, maxEmission = 50;
		public Vector3 localVelocity, rndVelocity;
	}
	public partial class ParticleAnimator : Component
	{
		public float damping = 1;
	}
	public partial class ParticleRenderer : Renderer { }
}
