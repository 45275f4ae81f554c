// Stand-in for the engine's player loop (UnityEngine): what the native engine does for the
// scripts, done plainly in C#. The host (start/) builds scenes and drives frames through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static partial class Engine
	{
		public const float FrameTime = 0.02f;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static bool loading;
		static readonly List<(Object obj, float time)> destroyQueue = new List<(Object, float)>();
		static readonly List<(MonoBehaviour owner, string method, float due, float repeat)> invokes = new List<(MonoBehaviour, string, float, float)>();
		static readonly List<Routine> routines = new List<Routine>();
		static readonly List<AsyncOperation> sceneLoads = new List<AsyncOperation>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static float fixedTime;

		/// <summary>Debug lines, sounds played and OnGUI output, for the host to print and clear.</summary>
		public static readonly List<string> Log = new List<string>();
		public static readonly List<string> Sounds = new List<string>();
		public static readonly List<string> GuiLines = new List<string>();
		/// <summary>Builds scene number index into the current scene; set by the host.</summary>
		public static Action<int> BuildScene;
		public static string[] SceneNames = new string[0];
		public static bool QuitRequested;

		public static IEnumerable<GameObject> SceneObjects { get { return objects.Where(g => g.inScene && !g.destroyed); } }
		internal static IEnumerable<GameObject> Live() { return objects.Where(g => g.inScene && !g.destroyed && !g.pendingDestroy).ToList(); }

		/// <summary>Clears every object, queue, key and timer, as a fresh start of the player.</summary>
		public static void Reset()
		{
			foreach (GameObject g in objects) { g.destroyed = true; foreach (Component c in g.components) c.destroyed = true; }
			objects.Clear(); destroyQueue.Clear(); invokes.Clear(); routines.Clear(); sceneLoads.Clear();
			Log.Clear(); Sounds.Clear(); GuiLines.Clear();
			QuitRequested = false; fixedTime = 0;
			Time.Reset(); Input.Reset(); PlayerPrefs.Reload(); Physics.Reset();
			Application.loadedLevel = 0;
		}

		/// <summary>Objects made between BeginLoad and EndLoad get their Awake/OnEnable at EndLoad, with
		/// the values the host set, as when the engine loads a scene.</summary>
		public static void BeginLoad() { loading = true; }
		public static void EndLoad()
		{
			loading = false;
			foreach (GameObject g in SceneObjects.ToList()) if (g.activeInHierarchy) Wake(g);
		}
		public static void LoadScene(int index, bool additive = false)
		{
			if (!additive)
				foreach (GameObject g in SceneObjects.Where(g => ReferenceEquals(g.transform.parentT, null) && !g.keepOnLoad).ToList()) DestroyNow(g);
			BeginLoad();
			BuildScene(index);
			EndLoad();
			Application.loadedLevel = index;
		}
		internal static int SceneIndex(string name) { return Array.IndexOf(SceneNames, name); }
		internal static AsyncOperation RequestScene(int index, bool additive)
		{
			var op = new AsyncOperation { sceneIndex = additive ? index : -1 - index };
			sceneLoads.Add(op);
			return op;
		}

		/// <summary>Takes a host-built object tree out of the scene: a prefab gets no messages and is
		/// not found; its clones are in the scene.</summary>
		public static void MakePrefab(GameObject root)
		{
			root.inScene = false;
			foreach (Transform child in root.transform.children) MakePrefab(child.go);
		}

		public static void Run(float seconds)
		{
			// Every frame here lasts exactly FrameTime, so seconds become a whole frame count
			// (0.05 s gives RoundToInt(2.5) = 2 frames, by Math.Round's round-half-to-even), while
			// Unity's frames vary in length.
			for (int i = Mathf.RoundToInt(seconds / FrameTime); i > 0; i--) Frame();
		}

		public static void Frame()
		{
			Time.Advance(FrameTime);
			Input.BeginFrame();
			RunStarts();
			fixedTime += Time.deltaTime;
			while (fixedTime >= Time.fixedDeltaTime - 1e-5f)
			{
				fixedTime -= Time.fixedDeltaTime;
				Time.inFixedStep = true;
				Call("FixedUpdate");
				Physics.Step(Time.fixedDeltaTime);
				Time.inFixedStep = false;
			}
			RunStarts();
			Call("Update");
			RunInvokes();
			RunRoutines();
			Call("LateUpdate");
			GuiLines.Clear();
			// OnGUI is sent once per frame here, with no event behind it; Unity sends it at least
			// twice a frame, for layout and repaint, and again for each input event.
			Call("OnGUI");
			GUI.EndFrame();
			Input.EndFrame();
			RunDestroys();
			RunSceneLoads();
		}

		/// <summary>Sends an application message (OnApplicationPause, OnApplicationFocus) to every script.</summary>
		public static void SendToAll(string message, object value)
		{
			foreach (MonoBehaviour b in Behaviours()) Send(b, message, value, true);
		}

		static List<MonoBehaviour> Behaviours()
		{
			return Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
		}

		static void Call(string message)
		{
			foreach (MonoBehaviour b in Behaviours())
				if (b.enabled && b.started && !b.destroyed && b.go.activeInHierarchy) Send(b, message, null, false);
		}

		static void RunStarts()
		{
			foreach (MonoBehaviour b in Behaviours())
				if (b.awoken && !b.started && b.enabled && !b.destroyed && b.go.activeInHierarchy)
				{
					b.started = true;
					if (Send(b, "Start", null, false, out object result) && result is IEnumerator e) StartCoroutine(b, e);
				}
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
			return methods[(type, name)] = m;
		}

		internal static bool Send(Component c, string name, object value, bool hasValue)
		{
			return Send(c, name, value, hasValue, out object ignored);
		}

		static bool Send(Component c, string name, object value, bool hasValue, out object result)
		{
			result = null;
			MethodInfo m = c is MonoBehaviour ? FindMethod(c.GetType(), name) : null;
			if (m == null) return false;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = ps.Length == 0 ? null : new[] { hasValue ? value : ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null };
			try { result = m.Invoke(c, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			return true;
		}

		internal static void SendMessage(GameObject g, string name, object value, bool hasValue, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in g.components.ToList()) received |= Send(c, name, value, hasValue);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		internal static void BroadcastMessage(GameObject g, string name, object value, bool hasValue, SendMessageOptions options)
		{
			// The options argument is dropped in favour of DontRequireReceiver, so no
			// missing-receiver error is ever logged here; in Unity, RequireReceiver logs an error
			// when no component in the tree takes the message.
			foreach (GameObject x in g.GetComponentsInChildren<Transform>().Select(t => t.go))
				SendMessage(x, name, value, hasValue, SendMessageOptions.DontRequireReceiver);
		}

		// Activity: Awake once when first active, OnEnable/OnDisable on each change.
		internal static Component AddComponent(GameObject g, Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in r.types) if (g.GetComponent(t) == null) AddComponent(g, t);
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = g;
			g.components.Add(c);
			if (!loading && g.inScene && g.activeInHierarchy && c is MonoBehaviour b) Wake(b);
			return c;
		}

		static void Wake(GameObject g)
		{
			foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList()) Wake(b);
		}

		static void Wake(MonoBehaviour b)
		{
			if (b.destroyed || !b.go.activeInHierarchy) return;
			if (!b.awoken)
			{
				b.awoken = true;
				Send(b, "Awake", null, false);
			}
			if (b.enabled && b.go.activeInHierarchy) Send(b, "OnEnable", null, false);
		}

		internal static void SetActive(GameObject g, bool value)
		{
			bool was = g.activeInHierarchy;
			g.activeFlag = value;
			ActivityChanged(g, was);
		}

		internal static void ActivityChanged(GameObject g, bool wasActive)
		{
			if (loading || !g.inScene || g.destroyed || wasActive == g.activeInHierarchy) return;
			List<GameObject> tree = g.GetComponentsInChildren<Transform>(true).Select(t => t.go).ToList();
			if (g.activeInHierarchy)
			{
				foreach (GameObject x in tree) if (x.activeInHierarchy) Wake(x);
			}
			else
			{
				foreach (GameObject x in tree)
				{
					bool was = true;
					for (Transform t = x.transform; !ReferenceEquals(t.go, g); t = t.parentT) was &= t.go.activeFlag;
					if (!was) continue;
					foreach (MonoBehaviour b in x.components.OfType<MonoBehaviour>())
					{
						routines.RemoveAll(r => ReferenceEquals(r.owner, b));
						if (b.awoken && b.enabled) Send(b, "OnDisable", null, false);
					}
				}
			}
		}

		internal static void EnabledChanged(Behaviour c)
		{
			if (loading || !(c is MonoBehaviour b) || !c.go.inScene || !c.go.activeInHierarchy) return;
			if (!b.awoken) Wake(b);
			else Send(b, b.enabled ? "OnEnable" : "OnDisable", null, false);
		}

		// Destroy: at the end of the frame, or after t seconds.
		internal static void Destroy(Object obj, float t)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed) return;
			if (obj is GameObject g) foreach (Transform x in g.GetComponentsInChildren<Transform>(true)) x.go.pendingDestroy = t <= 0 || x.go.pendingDestroy;
			destroyQueue.Add((obj, Time.time + t));
		}

		static void RunDestroys()
		{
			foreach (var d in destroyQueue.ToList())
				if (d.time <= Time.time + 1e-5f)
				{
					destroyQueue.Remove(d);
					DestroyNow(d.obj);
				}
		}

		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed) return;
			if (obj is GameObject g)
			{
				if (!ReferenceEquals(g.transform.parentT, null)) g.transform.parentT.children.Remove(g.transform);
				foreach (GameObject x in g.GetComponentsInChildren<Transform>(true).Select(t => t.go).ToList())
				{
					foreach (Component c in x.components.ToList()) DestroyComponent(c);
					x.destroyed = true;
					objects.Remove(x);
				}
			}
			else if (obj is Component c && !(c is Transform))
			{
				DestroyComponent(c);
				c.go.components.Remove(c);
			}
			else obj.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c is MonoBehaviour b && b.awoken && c.go.inScene)
			{
				if (b.enabled && c.go.activeInHierarchy) Send(b, "OnDisable", null, false);
				Send(b, "OnDestroy", null, false);
			}
			c.destroyed = true;
		}

		// Invoke
		internal static void Invoke(MonoBehaviour owner, string method, float time, float repeat)
		{
			invokes.Add((owner, method, Time.time + time, repeat));
		}
		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			invokes.RemoveAll(i => ReferenceEquals(i.owner, owner) && (method == null || i.method == method));
		}
		internal static bool IsInvoking(MonoBehaviour owner, string method)
		{
			return invokes.Any(i => ReferenceEquals(i.owner, owner) && i.method == method);
		}
		static void RunInvokes()
		{
			foreach (var i in invokes.ToList())
			{
				if (i.owner.destroyed) { invokes.Remove(i); continue; }
				if (i.due > Time.time + 1e-5f || !invokes.Remove(i)) continue;
				if (i.repeat > 0) invokes.Add((i.owner, i.method, i.due + i.repeat, i.repeat));
				MethodInfo m = FindMethod(i.owner.GetType(), i.method);
				if (m == null) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
				else Send(i.owner, i.method, null, false);
			}
		}

		// Coroutines
		public sealed class Routine
		{
			internal MonoBehaviour owner;
			internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
			internal object wait;
			internal float waitUntil;
			internal int frame;
			internal bool done;
			internal string method;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator e)
		{
			if (!owner.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var r = new Routine { owner = owner, method = e.GetType().Name };
			r.stack.Push(e);
			Advance(r);
			if (!r.done) routines.Add(r);
			return new Coroutine { routine = r };
		}

		internal static void StopCoroutines(MonoBehaviour owner, string method)
		{
			foreach (Routine r in routines.Where(r => ReferenceEquals(r.owner, owner) && (method == null || r.method.Contains("<" + method + ">"))))
				r.done = true;
		}

		static void Advance(Routine r)
		{
			r.frame = Time.frameCount;
			r.wait = null;
			while (r.stack.Count > 0)
			{
				IEnumerator top = r.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); r.done = true; return; }
				if (!moved) { r.stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator child) { r.stack.Push(child); continue; }
				if (y is WaitForSeconds w) r.waitUntil = Time.time + w.seconds;
				else r.wait = y;
				return;
			}
			r.done = true;
		}

		static void RunRoutines()
		{
			foreach (Routine r in routines.ToList())
			{
				if (r.done || r.owner.destroyed) continue;
				if (r.frame == Time.frameCount || Time.time + 1e-5f < r.waitUntil) continue;
				if (r.wait is Coroutine c && !c.routine.done) continue;
				if (r.wait is AsyncOperation op && !op.isDone) continue;
				Advance(r);
			}
			routines.RemoveAll(r => r.done || r.owner.destroyed);
		}

		// Scene loads asked for by Application: loaded in one frame, activated when allowed.
		static void RunSceneLoads()
		{
			foreach (AsyncOperation op in sceneLoads.ToList())
			{
				if (op.progress < 0.9f) { op.progress = 0.9f; if (op.sceneIndex >= 0) continue; }
				if (!op.allowSceneActivation) continue;
				sceneLoads.Remove(op);
				LoadScene(op.sceneIndex >= 0 ? op.sceneIndex : -1 - op.sceneIndex, op.sceneIndex >= 0);
				op.progress = 1;
				op.isDone = true;
			}
		}

		// Instantiate: clones the tree with every serialized field; references inside point inside.
		internal static Object Instantiate(Object original)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject clone = CloneTree(source, null, map);
			clone.name = source.name + "(Clone)";
			clone.transform.localPosition = source.transform.position;
			clone.transform.localRotation = source.transform.rotation;
			clone.transform.localScale = source.transform.lossyScale;
			foreach (var pair in map.ToList()) if (pair.Key is Component c) CopyFields(c, pair.Value, map);
			if (!loading && clone.activeInHierarchy)
				foreach (GameObject g in clone.GetComponentsInChildren<Transform>().Select(t => t.go)) Wake(g);
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var g = new GameObject(source.name) { tag = source.tag, layer = source.layer, activeFlag = source.activeFlag };
			map[source] = g;
			map[source.transform] = g.transform;
			if (parent != null) { g.transform.parentT = parent; parent.children.Add(g.transform); }
			foreach (Component c in source.components.Skip(1))
			{
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.go = g;
				g.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in source.transform.children) CloneTree(child.go, g.transform, map);
			return g;
		}

		static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly
						&& !typeof(Delegate).IsAssignableFrom(f.FieldType))
						yield return f;
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in SerializedFields(from.GetType()))
			{
				object v = f.GetValue(from);
				if (Copyable(f.FieldType)) f.SetValue(to, CopyValue(v, map));
			}
		}

		static bool Copyable(Type t)
		{
			return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsArray
				|| t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) || t.IsDefined(typeof(SerializableAttribute), false);
		}

		static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			// A null field of a serializable class stays null in the clone here; Unity's
			// serializer does not keep null for such classes and gives the clone a new default
			// instance.
			if (v == null || v is string || v.GetType().IsValueType) return v;
			if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
			if (v is Array a)
			{
				Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
				return copy;
			}
			if (v is IList list)
			{
				var copy = (IList)Activator.CreateInstance(v.GetType());
				foreach (object x in list) copy.Add(CopyValue(x, map));
				return copy;
			}
			object obj = Activator.CreateInstance(v.GetType(), true);
			CopyFields(v, obj, map);
			return obj;
		}
	}
}
