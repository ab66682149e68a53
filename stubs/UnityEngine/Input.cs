// Stand-in for UnityEngine.Input: keys pressed by the host (Host.PressKey/ReleaseKey); no mouse or touches.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static HashSet<KeyCode> held = new HashSet<KeyCode>();
		static HashSet<KeyCode> downNext = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		static HashSet<KeyCode> upNext = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();

		internal static void Reset() { held.Clear(); downNext.Clear(); down.Clear(); upNext.Clear(); up.Clear(); }
		internal static void Press(KeyCode k) { if (held.Add(k)) downNext.Add(k); }
		internal static void Release(KeyCode k) { if (held.Remove(k)) upNext.Add(k); }
		internal static void BeginFrame()
		{
			var d = down; down = downNext; downNext = d; downNext.Clear();
			var u = up; up = upNext; upNext = u; upNext.Clear();
		}

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
	}

	/// <summary>
	/// Unity's KeyCode has many more members, such as keypad keys, more punctuation and joystick
	/// buttons; this enum has only these.
	/// </summary>
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
		RightCommand = 309, RightApple = 309, LeftCommand = 310, LeftApple = 310,
		Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
	}
}
