// Stands in for UnityEngine.Input: keys, mouse and tilt set by the host or a test; a change shows in the next frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Input
	{
		static HashSet<KeyCode> wanted = new HashSet<KeyCode>(), now = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();
		static bool[] buttonsWanted = new bool[3], buttons = new bool[3], buttonsBefore = new bool[3];
		static Vector3 mouseWanted, mouseBefore;

		public static Vector3 mousePosition { get; private set; }
		public static Vector3 acceleration { get; private set; }
		public static bool multiTouchEnabled { get; set; } = true;

		public static void SetKey(KeyCode key, bool down) { if (down) wanted.Add(key); else wanted.Remove(key); }
		public static void SetMouseButton(int button, bool down) { buttonsWanted[button] = down; }
		public static void SetMousePosition(Vector3 p) { mouseWanted = p; }
		public static void SetAcceleration(Vector3 a) { acceleration = a; }

		internal static void Advance()
		{
			before = now;
			now = new HashSet<KeyCode>(wanted);
			buttonsBefore = buttons;
			buttons = (bool[])buttonsWanted.Clone();
			mouseBefore = mousePosition;
			mousePosition = mouseWanted;
		}

		internal static void Reset()
		{
			wanted.Clear();
			now.Clear();
			before.Clear();
			buttonsWanted = new bool[3];
			buttons = new bool[3];
			buttonsBefore = new bool[3];
			mouseWanted = mouseBefore = mousePosition = acceleration = Vector3.zero;
			multiTouchEnabled = true;
			axes.Clear();
		}

		public static bool GetKey(KeyCode key) { return now.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return now.Contains(key) && !before.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !now.Contains(key) && before.Contains(key); }
		public static bool GetKey(string name) { return GetKey(Key(name)); }

		static KeyCode Key(string name)
		{
			string n = name.Replace(" ", "");
			if (n.Length == 1 && char.IsDigit(n[0]))
				n = "Alpha" + n;
			else if (n == "up" || n == "down" || n == "left" || n == "right")
				n += "Arrow";
			KeyCode k;
			if (!Enum.TryParse(n, true, out k))
				throw new ArgumentException("Input Key named: " + name + " is unknown");
			return k;
		}

		public static bool GetMouseButton(int button) { return buttons[button]; }
		public static bool GetMouseButtonDown(int button) { return buttons[button] && !buttonsBefore[button]; }
		public static bool GetMouseButtonUp(int button) { return !buttons[button] && buttonsBefore[button]; }

		// The project's input axes (Unity's InputManager settings): Unity's defaults, and those the host sets up.
		static readonly Dictionary<string, KeyCode[]> axes = new Dictionary<string, KeyCode[]>();
		static void DefaultAxes()
		{
			// Only four of Unity's default axes are defined; others such as Fire2, Fire3, Submit
			// and Cancel throw "not setup" here unless SetupAxis adds them, and no joystick axes
			// are mapped.
			axes["Horizontal"] = new KeyCode[] { KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.A, KeyCode.D };
			axes["Vertical"] = new KeyCode[] { KeyCode.DownArrow, KeyCode.UpArrow, KeyCode.S, KeyCode.W };
			axes["Fire1"] = new KeyCode[] { KeyCode.None, KeyCode.LeftControl, KeyCode.None, KeyCode.Mouse0 };
			axes["Jump"] = new KeyCode[] { KeyCode.None, KeyCode.Space, KeyCode.None, KeyCode.None };
		}

		/// <summary>An axis (or button: its positive keys) read from keys: -1 for a negative key, +1 for a positive one.</summary>
		public static void SetupAxis(string name, KeyCode negative, KeyCode positive, KeyCode altNegative, KeyCode altPositive)
		{
			if (axes.Count == 0)
				DefaultAxes();
			axes[name] = new KeyCode[] { negative, positive, altNegative, altPositive };
		}

		public static float GetAxisRaw(string axisName)
		{
			switch (axisName)
			{
				case "Mouse X": return (mousePosition.x - mouseBefore.x) * 0.1f;
				case "Mouse Y": return (mousePosition.y - mouseBefore.y) * 0.1f;
				// The scroll wheel always reads 0 in this stub, whereas Unity reports the wheel's
				// movement this frame.
				case "Mouse ScrollWheel": return 0f;
			}
			KeyCode[] k = Axis(axisName);
			return (Held(k[1]) || Held(k[3]) ? 1f : 0f) - (Held(k[0]) || Held(k[2]) ? 1f : 0f);
		}
		/// <summary>
		/// This returns the raw -1, 0 or +1 with no smoothing, unlike Unity, whose GetAxis eases
		/// keyboard axes toward the target by the axis's sensitivity and gravity.
		/// </summary>
		public static float GetAxis(string axisName) { return GetAxisRaw(axisName); }

		static KeyCode[] Axis(string name)
		{
			if (axes.Count == 0)
				DefaultAxes();
			KeyCode[] k;
			if (!axes.TryGetValue(name, out k))
				throw new ArgumentException("Input Axis " + name + " is not setup.");
			return k;
		}
		static bool Held(KeyCode k) { return k != KeyCode.None && Key(k, GetKey, GetMouseButton); }
		static bool Key(KeyCode k, Func<KeyCode, bool> key, Func<int, bool> mouse)
		{
			return k >= KeyCode.Mouse0 && k <= KeyCode.Mouse6 ? mouse(k - KeyCode.Mouse0) : key(k);
		}

		public static bool GetButton(string buttonName) { return Button(buttonName, GetMouseButton, GetKey); }
		public static bool GetButtonDown(string buttonName) { return Button(buttonName, GetMouseButtonDown, GetKeyDown); }
		public static bool GetButtonUp(string buttonName) { return Button(buttonName, GetMouseButtonUp, GetKeyUp); }

		static bool Button(string name, Func<int, bool> mouse, Func<KeyCode, bool> key)
		{
			KeyCode[] k = Axis(name);
			return (k[1] != KeyCode.None && Key(k[1], key, mouse)) || (k[3] != KeyCode.None && Key(k[3], key, mouse));
		}
	}
}
