/*
 * Each frame, the keys of one stored control scheme are read and written into the Player's torque,
 * scale and brake inputs. The index of the scheme is kept in PlayerPrefs under "ControlScheme" and
 * picks an entry of selectableControlSchemes. The Player is looked up lazily in Update, its inputs
 * are zeroed in OnDisable, and OnGUI prints the scheme's keys while ShowHelpOverlay is set.
 */
using UnityEngine;

namespace iO {

	/// <summary>
	/// Serializable lets Unity show and save these entries in the Inspector as part of
	/// selectableControlSchemes.
	/// </summary>
	[System.Serializable]
	public class ControlScheme {
		public string name;
		public KeyCode rollLeft;
		public KeyCode rollRight;
		public KeyCode grow;
		public KeyCode shrink;
		public KeyCode brake;
	}

	/// <summary>
	/// Turns the preferred control scheme's keys into the Player's inputs while this object is
	/// active. Deactivating it (menus, pause) leaves the ball without input.
	/// </summary>
	public class InputManager : MonoBehaviour {

		private const string controlSchemeKey = "ControlScheme";

		public static InputManager Instance { get; private set; }

		/// <summary>
		/// PreferredControlScheme stores a position in this array: 0 Arrows, 1 WASD, 2 Mixed.
		/// </summary>
		public ControlScheme[] selectableControlSchemes = new ControlScheme[] {
			new ControlScheme { name = "Arrows", rollLeft = KeyCode.LeftArrow, rollRight = KeyCode.RightArrow, grow = KeyCode.UpArrow, shrink = KeyCode.DownArrow, brake = KeyCode.Space },
			new ControlScheme { name = "WASD", rollLeft = KeyCode.A, rollRight = KeyCode.D, grow = KeyCode.W, shrink = KeyCode.S, brake = KeyCode.LeftShift },
			new ControlScheme { name = "Mixed", rollLeft = KeyCode.A, rollRight = KeyCode.D, grow = KeyCode.UpArrow, shrink = KeyCode.DownArrow, brake = KeyCode.Space },
		};

		private Player player;

		public bool ShowHelpOverlay { get; set; }

		public int PreferredControlScheme {
			// With nothing saved yet, the first scheme (Arrows) is used.
			get { return PlayerPrefs.GetInt(controlSchemeKey, 0); }
			set {
				PlayerPrefs.SetInt(controlSchemeKey, value);
				// Save writes the preference out at once instead of waiting for the application to
				// quit.
				PlayerPrefs.Save();
			}
		}

		ControlScheme CurrentScheme {
			get { return selectableControlSchemes[PreferredControlScheme]; }
		}

		void Awake() {
			Instance = this;
		}

		/// <summary>
		/// The search runs only while no Player is held, so a new one is picked up after a level
		/// reload.
		/// </summary>
		void Update() {
			// A destroyed player (level restarted or unloaded) compares equal to null.
			if (player == null)
				player = FindObjectOfType(typeof(Player)) as Player;
			if (player == null)
				return;

			ControlScheme scheme = CurrentScheme;
			player.TorqueInput = KeyAxis(scheme.rollLeft, scheme.rollRight);
			// Shrink is the negative key and grow the positive one, so the ball grows at +1.
			player.ScaleInput = KeyAxis(scheme.shrink, scheme.grow);
			player.BrakeInput = Input.GetKey(scheme.brake) ? 1 : 0;
		}

		/// <summary>
		/// Example: only positive held gives 1, only negative gives -1, both or neither give 0.
		/// </summary>
		static float KeyAxis(KeyCode negative, KeyCode positive) {
			float value = 0;
			if (Input.GetKey(negative))
				value -= 1;
			if (Input.GetKey(positive))
				value += 1;
			return value;
		}

		/// <summary>
		/// Without this, the ball would keep the last inputs written while this object is inactive.
		/// </summary>
		void OnDisable() {
			if (player != null) {
				player.TorqueInput = 0;
				player.ScaleInput = 0;
				player.BrakeInput = 0;
			}
		}

		void OnGUI() {
			if (!ShowHelpOverlay)
				return;
			ControlScheme scheme = CurrentScheme;
			GUI.Label(new Rect(10, 10, 600, 30), string.Format("{0}: roll {1}/{2}, grow {3}, shrink {4}, brake {5}",
				scheme.name, scheme.rollLeft, scheme.rollRight, scheme.grow, scheme.shrink, scheme.brake));
		}
	}
}
