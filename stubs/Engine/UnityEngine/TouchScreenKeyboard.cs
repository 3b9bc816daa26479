// Stand-in for Unity's TouchScreenKeyboard and TouchScreenKeyboardType: the on-screen keyboard's state; no keyboard is shown.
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

		private string m_Text = string.Empty;
		private bool m_Active = true;
		private bool m_Done;

		internal TouchScreenKeyboard()
		{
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
