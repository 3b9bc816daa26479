// Stand-in for Unity's Input and KeyCode: keys the Player sets through SetKey below; no mouse button is ever down (the Player taps through the event handlers).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Escape = 27,
		Space = 32,
	}

	public static class Input
	{
		private static readonly HashSet<KeyCode> s_KeysHeld = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();

		/** Always the origin (screen pixels, bottom left): the pointer never moves. */
		public static Vector3 mousePosition { get { return Vector3.zero; } }

		public static bool GetMouseButton(int button) { return false; }
		public static bool GetMouseButtonDown(int button) { return false; }
		public static bool GetMouseButtonUp(int button) { return false; }

		public static bool GetKey(KeyCode key) { return s_KeysHeld.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_KeysDown.Contains(key); }

		/** Stand-in: press or release a key; Down holds for the next frame only. */
		public static void SetKey(KeyCode key, bool pressed)
		{
			if (pressed ? !s_KeysHeld.Add(key) : !s_KeysHeld.Remove(key))
			{
				return;
			}
			if (pressed)
			{
				s_KeysDown.Add(key);
			}
		}

		/** Called by EngineLoop after each frame: the Down edges are over. */
		internal static void EndFrame()
		{
			s_KeysDown.Clear();
		}

		internal static void Reset()
		{
			EndFrame();
			s_KeysHeld.Clear();
		}
	}
}
