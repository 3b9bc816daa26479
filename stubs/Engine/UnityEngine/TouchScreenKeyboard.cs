// Stand-in for Unity's TouchScreenKeyboard and TouchScreenKeyboardType: the on-screen keyboard's state; no keyboard is shown, Type plays the user typing.
namespace UnityEngine
{
	public enum TouchScreenKeyboardType
	{
		Default = 0,
		ASCIICapable = 1,
		NumbersAndPunctuation = 2,
		URL = 3,
		NumberPad = 4,
		PhonePad = 5,
		NamePhonePad = 6,
		EmailAddress = 7,
	}

	public class TouchScreenKeyboard
	{
		private static bool s_HideInput;
		private static TouchScreenKeyboard s_Open;

		private string m_Text = string.Empty;
		private bool m_Active = true;
		private bool m_Done;

		internal TouchScreenKeyboard()
		{
		}

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert)
		{
			s_Open = new TouchScreenKeyboard();
			s_Open.text = text;
			return s_Open;
		}

		/** Stand-in: the user types this text into the keyboard last opened (and taps Done); false when none is active. */
		public static bool Type(string text, bool done)
		{
			if (s_Open == null || !s_Open.m_Active || s_Open.m_Done)
			{
				return false;
			}
			s_Open.text = text;
			s_Open.m_Done = done;
			return true;
		}

		/** Whether the text field above the keyboard is hidden. */
		public static bool hideInput
		{
			get { return s_HideInput; }
			set { s_HideInput = value; }
		}

		public string text
		{
			get { return m_Text; }
			set { m_Text = value ?? string.Empty; }
		}

		public bool active
		{
			get { return m_Active; }
			set { m_Active = value; }
		}

		public bool done { get { return m_Done; } }
	}
}
