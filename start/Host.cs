// The host's loop: starts a scene, runs frames, takes typed commands and tells what changed on
// screen (active labels, sprites, textures and TextMesh texts, GUI labels, the ball, sounds, music,
// Debug lines).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public class Host
{
	/// <summary>
	/// The screen as last reported; Report compares against it to list only changes.
	/// </summary>
	Dictionary<string, string> shown = new Dictionary<string, string>();
	/// <summary>
	/// Store answers gathered between reports, then emptied by Report.
	/// </summary>
	readonly List<string> events = new List<string>();
	/// <summary>
	/// The store may appear only after some frames, and the handlers must be added just once.
	/// </summary>
	bool storeWatched;

	/// <summary>Starts the player afresh at scene index (0 expansion file, 1 loading, 2 game).</summary>
	public static Host Start(int scene)
	{
		Engine.Reset();
		// A comma-separated list of joystick names; unset or empty gives no joysticks.
		Input.joystickNames = (Environment.GetEnvironmentVariable("GAME_JOYSTICKS") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries);
		Engine.SceneNames = Scenes.Names;
		Engine.BuildScene = Scenes.Build;
		Engine.LoadScene(scene);
		var host = new Host();
		// One frame runs before the host is returned, so the first report sees the scene after a
		// frame.
		host.Frames(1);
		return host;
	}

	public static int SceneSetting(string value)
	{
		// Empty means scene 2, the game. Otherwise it is a number or a scene name, and an unknown
		// name gives -1.
		if (string.IsNullOrEmpty(value)) return 2;
		return int.TryParse(value, out int index) ? index : Array.IndexOf(Scenes.Names, value);
	}

	public void Frames(int count)
	{
		// Stops early once quit is requested, even mid-count.
		for (int i = 0; i < count && !Engine.QuitRequested; i++)
		{
			Engine.Frame();
			if (!storeWatched && GameStore.Instance != null) WatchStore(GameStore.Instance);
		}
	}

	void WatchStore(GameStore store)
	{
		storeWatched = true;
		store.ProductListReceivedEvent += products => events.Add("store: products " + string.Join(", ", products.Select(p => p.productID + " " + p.purchasePrice)));
		store.ProductListRequestFailedEvent += error => events.Add("store: product list failed: " + error);
		store.PurchaseSuccesfulEvent += purchase => events.Add("store: bought " + purchase.productID);
		store.PurchaseFailedEvent += error => events.Add("store: purchase failed: " + error);
		store.RestorePurchasesSuccesfulEvent += () => events.Add("store: restored");
		store.RestorePurchasesFailedEvent += error => events.Add("store: restore failed: " + error);
	}

	/// <summary>Ends the player as the engine does on quitting: every object gets OnDisable and OnDestroy.</summary>
	public static void Quit()
	{
		// Only roots are destroyed, which takes their children with them. The list is copied first
		// because the loop destroys objects.
		foreach (GameObject g in Engine.SceneObjects.Where(g => g.transform.parent == null).ToList()) UnityEngine.Object.DestroyImmediate(g);
	}

	/// <summary>
	/// Rounds to whole frames, so a wait shorter than half a frame runs none.
	/// </summary>
	public void Wait(float seconds) { Frames(Mathf.RoundToInt(seconds / Engine.FrameTime)); }

	/// <summary>The n-th (from 1) active object of that name, in the order the objects were made.</summary>
	public static GameObject Find(string name, int n = 1)
	{
		// n beyond the number of matches gives null.
		return Engine.SceneObjects.Where(g => g.name == name && g.activeInHierarchy).Skip(n - 1).FirstOrDefault();
	}

	/// <summary>
	/// Case-insensitive; an unknown key name throws.
	/// </summary>
	static KeyCode Key(string name) { return (KeyCode)Enum.Parse(typeof(KeyCode), name, true); }
	/// <summary>
	/// Invariant culture, so "0.5" parses the same on every locale.
	/// </summary>
	static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	/// <summary>Runs one typed command and returns what changed on screen.</summary>
	public List<string> Command(string line)
	{
		string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return new List<string>();
		string rest = string.Join(" ", w.Skip(1));
		switch (w[0].ToLowerInvariant())
		{
			case "key":
				// All keys go down in one frame and up in the next, so GetKeyDown and GetKeyUp
				// each see a frame.
				foreach (string k in w.Skip(1)) Input.Press(Key(k));
				Frames(1);
				foreach (string k in w.Skip(1)) Input.Release(Key(k));
				Frames(1);
				break;
			case "hold":
				Input.Press(Key(w[1]));
				Wait(w.Length > 2 ? Number(w[2]) : 1);
				Input.Release(Key(w[1]));
				Frames(1);
				break;
			case "press": Input.Press(Key(w[1])); Frames(1); break;
			case "release": Input.Release(Key(w[1])); Frames(1); break;
			case "click":
				int n = 1;
				// A trailing integer counts as n only after a name: "click Button 2" finds the
				// second active "Button", while "click 2" looks for a name "2".
				if (w.Length > 2 && int.TryParse(w[w.Length - 1], out int i)) { n = i; rest = string.Join(" ", w.Skip(1).Take(w.Length - 2)); }
				GameObject target = Find(rest, n);
				// Returns without a report, so shown stays as it was.
				if (target == null) return new List<string> { "nothing active is named " + rest };
				UICamera.Click(target);
				Frames(1);
				break;
			case "tap": GUI.Click(new Vector2(Number(w[1]), Number(w[2]))); Frames(1); break;
			case "axis": Input.SetAxis(w[1], Number(w[2])); Frames(1); break;
			case "wait": Wait(w.Length > 1 ? Number(w[1]) : 1); break;
			case "suspend": Engine.SendToAll("OnApplicationPause", true); Frames(1); break;
			case "resume": Engine.SendToAll("OnApplicationPause", false); Frames(1); break;
			// Runs two frames before reporting.
			case "buy": GameStore.Instance.PurchaseProduct(w[1]); Frames(2); break;
			case "restore": GameStore.Instance.RestorePurchases(); Frames(2); break;
			case "products":
				events.Add("store: available " + string.Join(", ", GameStore.Instance.GetAvailableProducts().Values.Select(p => p.productID + " " + p.purchasePrice))
					+ (GameStore.Instance.CanPurchase() ? "" : " (billing not confirmed)"));
				break;
			// Forgetting the last screen makes the next report list everything shown.
			case "show": shown.Clear(); break;
			// Frames stop and Report adds "application quit".
			case "quit": Engine.QuitRequested = true; break;
			default: return new List<string> { "commands: key K.., hold K s, press K, release K, click Name [n], tap x y, axis Name v, wait s, suspend, resume, buy id, restore, products, show, quit" };
		}
		return Report();
	}

	public static Dictionary<string, string> Screen()
	{
		var screen = new Dictionary<string, string>();
		foreach (GameObject g in Engine.SceneObjects.Where(g => g.activeInHierarchy))
		{
			string path = Segment(g.transform);
			// The path is built from the root down, with each level numbered by Segment.
			for (Transform t = g.transform.parent; t != null; t = t.parent) path = Segment(t) + "/" + path;
			foreach (UIWidget widget in g.GetComponents<UIWidget>().Where(x => x.enabled))
			{
				// Labels use the plain path, sprites and textures add a suffix, so a sprite and a
				// label on one object don't overwrite each other.
				if (widget is UILabel label && !string.IsNullOrEmpty(label.text)) screen[path] = label.text;
				if (widget is UISprite sprite && !string.IsNullOrEmpty(sprite.spriteName)) screen[path + " sprite"] = sprite.spriteName;
				if (widget is UITexture texture && texture.mainTexture != null) screen[path + " texture"] = texture.mainTexture.name;
			}
			if (g.GetComponent<TextMesh>() is TextMesh mesh && !string.IsNullOrEmpty(mesh.text)) screen[path + " text"] = mesh.text;
			if (g.GetComponent<Player>() is Player p)
				screen["ball in " + g.transform.parent.name] = string.Format(CultureInfo.InvariantCulture, "at ({0:0.0}, {1:0.0}) speed {2:0.0} scale {3:0.00}", g.transform.position.x, g.transform.position.y, p.Velocity, p.Scale);
		}
		// GUI lines are numbered from 1 in drawing order.
		for (int i = 0; i < Engine.GuiLines.Count; i++) screen["gui " + (i + 1)] = Engine.GuiLines[i];
		// Shown only once the timer has counted something.
		if (LevelTimer.Instance != null && LevelTimer.Instance.Elapsed > 0) screen["timer"] = LevelTimer.Instance.Elapsed.ToString("0.00", CultureInfo.InvariantCulture);
		return screen;
	}

	// A name, numbered (#2, #3..) where earlier siblings share it.
	static string Segment(Transform t)
	{
		if (t.parent == null) return t.name;
		// Example: siblings A, B, A, where t is the second A. One earlier sibling shares its name,
		// so it becomes "A #2".
		int n = Enumerable.Range(0, t.parent.childCount).Select(t.parent.GetChild).TakeWhile(c => c != t).Count(c => c.name == t.name);
		return n == 0 ? t.name : t.name + " #" + (n + 1);
	}

	/// <summary>What changed on screen since the last report, then sounds, store answers and Debug lines.</summary>
	public List<string> Report()
	{
		Dictionary<string, string> now = Screen();
		// New or changed entries; newlines are escaped so each entry stays on one line.
		var lines = now.Where(x => !shown.TryGetValue(x.Key, out string v) || v != x.Value).Select(x => x.Key + ": " + x.Value.Replace("\n", "\\n")).ToList();
		lines.AddRange(shown.Keys.Where(k => !now.ContainsKey(k)).Select(k => k + " (gone)"));
		shown = now;
		lines.AddRange(Engine.Sounds.Select(s => "played " + s));
		lines.AddRange(events);
		lines.AddRange(Engine.Log.Select(s => "log: " + s));
		if (Engine.QuitRequested) lines.Add("application quit");
		// Cleared so each sound, event and log line is reported only once.
		Engine.Sounds.Clear(); events.Clear(); Engine.Log.Clear();
		return lines;
	}
}
