// Stand-in for the engine's platform services (UnityEngine): simulated time, input set by the
// host, Debug lines kept for the host, Application scene loads through Engine, PlayerPrefs in a
// file whose folder GAME_PREFS_DIR names, immediate-mode GUI that records what it showed, and
// AndroidJavaClass reaching the C# stand-in of a Java class by its full name.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		KeypadEnter = 271, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		RightShift = 303, LeftShift, RightControl, LeftControl,
		Mouse0 = 323, Mouse1, Mouse2,
		JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5, JoystickButton6, JoystickButton7
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public static partial class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>(), released = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		public static Touch[] touches = new Touch[0];
		public static Vector3 mousePosition;
		public static string[] joystickNames = new string[0];
		static bool? multiTouch;

		internal static void Reset()
		{
			held.Clear(); down.Clear(); up.Clear(); pressed.Clear(); released.Clear(); axes.Clear();
			touches = new Touch[0]; joystickNames = new string[0]; multiTouch = null;
		}
		/// <summary>Host: the key goes down at the start of the next frame and stays held.</summary>
		public static void Press(KeyCode key) { pressed.Add(key); }
		public static void Release(KeyCode key) { released.Add(key); }
		public static void SetAxis(string name, float value) { axes[name] = value; }
		internal static void BeginFrame()
		{
			foreach (KeyCode k in pressed) if (held.Add(k)) down.Add(k);
			foreach (KeyCode k in released) if (held.Remove(k)) up.Add(k);
			pressed.Clear(); released.Clear();
		}
		internal static void EndFrame() { down.Clear(); up.Clear(); }

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static bool GetKey(string name) { return GetKey(KeyFromName(name)); }
		public static bool GetKeyDown(string name) { return GetKeyDown(KeyFromName(name)); }
		static KeyCode KeyFromName(string name)
		{
			string n = name.Replace(" ", "").ToLowerInvariant();
			if (n == "up" || n == "down" || n == "left" || n == "right") n += "arrow";
			// An unknown name finds no match and gives KeyCode.None, so the key reads as not held,
			// unlike Unity, which throws an ArgumentException for an unknown key name.
			return Enum.GetValues(typeof(KeyCode)).Cast<KeyCode>().FirstOrDefault(k => k.ToString().ToLowerInvariant() == n);
		}
		public static bool anyKey { get { return held.Count > 0; } }
		public static bool anyKeyDown { get { return down.Count > 0; } }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

		public static float GetAxisRaw(string name)
		{
			if (axes.TryGetValue(name, out float v)) return v;
			if (name == "Horizontal") return (GetKey(KeyCode.RightArrow) || GetKey(KeyCode.D) ? 1 : 0) - (GetKey(KeyCode.LeftArrow) || GetKey(KeyCode.A) ? 1 : 0);
			if (name == "Vertical") return (GetKey(KeyCode.UpArrow) || GetKey(KeyCode.W) ? 1 : 0) - (GetKey(KeyCode.DownArrow) || GetKey(KeyCode.S) ? 1 : 0);
			// An axis that was neither set by the host nor one of these two names reads 0 here,
			// unlike Unity, which throws an ArgumentException for an axis not set up.
			return 0;
		}
		/// <summary>
		/// Returns the raw value with no smoothing, unlike Unity, which moves keyboard-driven axes
		/// gradually by the axis's sensitivity and gravity.
		/// </summary>
		public static float GetAxis(string name) { return GetAxisRaw(name); }

		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		public static bool touchSupported { get { return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer; } }
		public static bool multiTouchEnabled { get { return multiTouch ?? touchSupported; } set { multiTouch = value; } }
		public static string[] GetJoystickNames() { return joystickNames.ToArray(); }
	}

	public static partial class Time
	{
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDelta; } }
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1;
		public static float time { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }
		internal static bool inFixedStep;
		static float frameDelta;

		internal static void Reset() { time = unscaledDeltaTime = realtimeSinceStartup = frameDelta = 0; frameCount = 0; timeScale = 1; }
		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			realtimeSinceStartup += dt;
			frameDelta = dt * timeScale;
			time += frameDelta;
		}
	}

	public static partial class Debug
	{
		public static bool isDebugBuild = true;
		public static void Log(object message) { Engine.Log.Add(Str(message)); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Engine.Log.Add("warning: " + Str(message)); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Engine.Log.Add("error: " + Str(message)); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception e) { Engine.Log.Add("exception: " + e); }
		static string Str(object message) { return message == null ? "Null" : message.ToString(); }
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public static partial class Application
	{
		/// <summary>From the setting GAME_PLATFORM (a RuntimePlatform name); Android when unset.</summary>
		public static RuntimePlatform platform = Enum.TryParse(Environment.GetEnvironmentVariable("GAME_PLATFORM"), out RuntimePlatform p) ? p : RuntimePlatform.Android;
		public static int targetFrameRate = -1;
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get { return loadedLevel < Engine.SceneNames.Length ? Engine.SceneNames[loadedLevel] : ""; } }
		public static int levelCount { get { return Engine.SceneNames.Length; } }
		public static bool isEditor { get { return platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor; } }
		public static void LoadLevel(int index) { Engine.RequestScene(index, false); }
		public static void LoadLevel(string name) { LoadLevel(Engine.SceneIndex(name)); }
		public static AsyncOperation LoadLevelAdditiveAsync(int index) { return Engine.RequestScene(index, true); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { return LoadLevelAdditiveAsync(Engine.SceneIndex(name)); }
		public static void Quit() { Engine.QuitRequested = true; }
	}

	public static partial class Screen
	{
		public static int width = 1280, height = 720;
		public static bool lockCursor, showCursor = true;
	}

	public static partial class SystemInfo
	{
		/// <summary>
		/// Fixed text here, where Unity reports the running device's values.
		/// </summary>
		public static string graphicsDeviceVendor = "Stand-in";
		public static string deviceModel = "Stand-in";
	}

	public static partial class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		static string File { get { string dir = Environment.GetEnvironmentVariable("GAME_PREFS_DIR"); return string.IsNullOrEmpty(dir) ? null : Path.Combine(dir, "prefs.txt"); } }

		/// <summary>Reads the file again, as a new start of the player does.</summary>
		internal static void Reload()
		{
			values.Clear();
			if (File == null || !System.IO.File.Exists(File)) return;
			foreach (string line in System.IO.File.ReadAllLines(File))
			{
				string[] f = line.Split('\t');
				if (f.Length != 3) continue;
				string key = Uri.UnescapeDataString(f[1]), v = Uri.UnescapeDataString(f[2]);
				values[key] = f[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture) : f[0] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
			}
		}
		public static void Save()
		{
			if (File == null) return;
			Directory.CreateDirectory(Path.GetDirectoryName(File));
			System.IO.File.WriteAllLines(File, values.Select(p => (p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t"
				+ Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(Convert.ToString(p.Value, CultureInfo.InvariantCulture))));
		}
		static T Get<T>(string key, T defaultValue) { return values.TryGetValue(key, out object v) && v is T t ? t : defaultValue; }
		/// <summary>
		/// Every set writes the whole file at once, unlike Unity, which keeps changes in memory
		/// until Save or quit.
		/// </summary>
		static void Set(string key, object value) { values[key] = value; Save(); }
		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteKey(string key) { values.Remove(key); Save(); }
		public static void DeleteAll() { values.Clear(); Save(); }
	}

	public class GUIStyleState
	{
		public Color textColor = Color.black;
		public Texture2D background;
	}
	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public TextAnchor alignment;
		public int fontSize;
		public GUIStyle() { }
		/// <summary>
		/// Copies only alignment, font size and normal text colour, while Unity's copy constructor
		/// copies every setting of the style.
		/// </summary>
		public GUIStyle(GUIStyle other) { alignment = other.alignment; fontSize = other.fontSize; normal.textColor = other.normal.textColor; }
	}
	public partial class GUISkin : Object
	{
		public GUIStyle label = new GUIStyle(), button = new GUIStyle(), box = new GUIStyle();
	}
	public class GUILayoutOption { }

	/// <summary>Records each label and button it shows this frame in Engine.GuiLines; a button is
	/// true when the host clicked inside its rect.</summary>
	public static partial class GUI
	{
		public static GUISkin skin = new GUISkin();
		public static Color color = Color.white;
		static Vector2? click;
		/// <summary>Host: a click at a screen point, seen by the next frame's GUI.Button calls.</summary>
		public static void Click(Vector2 point) { click = point; }
		internal static void EndFrame() { click = null; }
		public static void Label(Rect position, string text) { Engine.GuiLines.Add(text); }
		public static void Label(Rect position, string text, GUIStyle style) { Label(position, text); }
		public static void Label(Rect position, Texture image) { Label(position, "[" + image.name + "]"); }
		public static void DrawTexture(Rect position, Texture image) { Label(position, image); }
		public static bool Button(Rect position, string text) { return Button(position, text, null); }
		public static bool Button(Rect position, string text, GUIStyle style)
		{
			Engine.GuiLines.Add("[button " + text + "]");
			bool hit = click.HasValue && position.Contains(click.Value);
			if (hit) click = null;
			return hit;
		}
		public static bool Button(Rect position, Texture image, GUIStyle style) { return Button(position, image == null ? "" : image.name, style); }
	}
	public static partial class GUILayout
	{
		public static void Label(string text, params GUILayoutOption[] options) { Engine.GuiLines.Add(text); }
	}

	/// <summary>Reaches the C# stand-in of a Java object; its calls go by reflection.</summary>
	public partial class AndroidJavaObject : IDisposable
	{
		internal object target;
		internal Type type;
		protected AndroidJavaObject() { }
		internal AndroidJavaObject(object target) { this.target = target; type = target.GetType(); }
		public AndroidJavaObject(string className, params object[] args) { type = AndroidJavaClass.Find(className); target = Activator.CreateInstance(type, Unwrap(args)); }

		static object[] Unwrap(object[] args) { return args.Select(a => a is AndroidJavaObject j ? j.target : a).ToArray(); }
		static T Wrap<T>(object value) { return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)(value == null ? null : new AndroidJavaObject(value)) : (T)value; }
		object Member(string name, object[] args)
		{
			BindingFlags flags = BindingFlags.Public | BindingFlags.Static | (target == null ? 0 : BindingFlags.Instance);
			if (args == null)
			{
				FieldInfo f = type.GetField(name, flags);
				return f != null ? f.GetValue(target) : type.GetProperty(name, flags).GetValue(target);
			}
			MethodInfo m = type.GetMethods(flags).First(x => x.Name == name && x.GetParameters().Length == args.Length);
			return m.Invoke(target, Unwrap(args));
		}
		public T Get<T>(string fieldName) { return Wrap<T>(Member(fieldName, null)); }
		public T GetStatic<T>(string fieldName) { return Wrap<T>(Member(fieldName, null)); }
		public void Call(string methodName, params object[] args) { Member(methodName, args); }
		public T Call<T>(string methodName, params object[] args) { return Wrap<T>(Member(methodName, args)); }
		public void CallStatic(string methodName, params object[] args) { Member(methodName, args); }
		public T CallStatic<T>(string methodName, params object[] args) { return Wrap<T>(Member(methodName, args)); }
		/// <summary>
		/// Does nothing here, while Unity's Dispose releases the underlying Java reference.
		/// </summary>
		public void Dispose() { }
	}
	public partial class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { type = Find(className); }
		internal static Type Find(string className)
		{
			Type t = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).FirstOrDefault(x => x != null);
			if (t == null) throw new Exception("java.lang.ClassNotFoundException: " + className);
			return t;
		}
	}
}
