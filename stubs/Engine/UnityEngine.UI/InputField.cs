// Stand-in for Unity's UnityEngine.UI.InputField (uGUI): holds the typed text (the Player's `type` sets it); nothing is drawn.
namespace UnityEngine.UI
{
	public class InputField : Selectable
	{
		private string m_Text = string.Empty;

		public string text
		{
			get { return m_Text; }
			set { m_Text = value ?? string.Empty; }
		}
	}
}
