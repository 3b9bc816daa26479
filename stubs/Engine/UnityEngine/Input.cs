// Stand-in for Unity's Input and KeyCode: state the Player sets through the static setters below.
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
		private const int Buttons = 3;

		private static Vector3 s_MousePosition;
		private static readonly bool[] s_Held = new bool[Buttons];
		private static readonly bool[] s_Down = new bool[Buttons];
		private static readonly bool[] s_Up = new bool[Buttons];
		private static readonly HashSet<KeyCode> s_KeysHeld = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> s_KeysUp = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get { return s_MousePosition; } }

		public static bool GetMouseButton(int button) { return Valid(button) && s_Held[button]; }
		public static bool GetMouseButtonDown(int button) { return Valid(button) && s_Down[button]; }
		public static bool GetMouseButtonUp(int button) { return Valid(button) && s_Up[button]; }

		public static bool GetKey(KeyCode key) { return s_KeysHeld.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_KeysDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return s_KeysUp.Contains(key); }

		/** Stand-in: where the pointer is, in screen pixels (origin bottom left). */
		public static void SetMousePosition(Vector3 position)
		{
			s_MousePosition = position;
		}

		/** Stand-in: press or release a mouse button; Down/Up hold for the next frame only. */
		public static void SetMouseButton(int button, bool pressed)
		{
			if (!Valid(button) || s_Held[button] == pressed)
			{
				return;
			}
			s_Held[button] = pressed;
			if (pressed)
			{
				s_Down[button] = true;
			}
			else
			{
				s_Up[button] = true;
			}
		}

		/** Stand-in: press or release a key; Down/Up hold for the next frame only. */
		public static void SetKey(KeyCode key, bool pressed)
		{
			if (pressed ? !s_KeysHeld.Add(key) : !s_KeysHeld.Remove(key))
			{
				return;
			}
			(pressed ? s_KeysDown : s_KeysUp).Add(key);
		}

		private static bool Valid(int button)
		{
			return button >= 0 && button < Buttons;
		}

		/** Called by EngineLoop after each frame: the Down/Up edges are over. */
		internal static void EndFrame()
		{
			for (int i = 0; i < Buttons; i++)
			{
				s_Down[i] = false;
				s_Up[i] = false;
			}
			s_KeysDown.Clear();
			s_KeysUp.Clear();
		}

		internal static void Reset()
		{
			EndFrame();
			for (int i = 0; i < Buttons; i++)
			{
				s_Held[i] = false;
			}
			s_KeysHeld.Clear();
			s_MousePosition = Vector3.zero;
		}
	}
}
