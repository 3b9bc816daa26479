// Stand-in for Unity's Input and KeyCode: keys and the mouse as set through SetKey and SetMouse below (the Player taps through the event handlers).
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

		private static Vector3 s_MousePosition;
		private static bool s_MouseHeld;
		private static bool s_MouseDown;
		private static bool s_MouseUp;

		/** Screen pixels from the bottom left, as SetMouse put it. */
		public static Vector3 mousePosition { get { return s_MousePosition; } }

		public static bool GetMouseButton(int button) { return button == 0 && s_MouseHeld; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_MouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && s_MouseUp; }

		/** Stand-in: moves the pointer and presses or releases the primary button; Down and Up hold for the next frame only. */
		public static void SetMouse(Vector3 position, bool pressed)
		{
			s_MousePosition = position;
			s_MouseDown |= pressed && !s_MouseHeld;
			s_MouseUp |= !pressed && s_MouseHeld;
			s_MouseHeld = pressed;
		}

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
			s_MouseDown = false;
			s_MouseUp = false;
		}

		internal static void Reset()
		{
			EndFrame();
			s_KeysHeld.Clear();
			s_MouseHeld = false;
			s_MousePosition = Vector3.zero;
		}
	}
}
