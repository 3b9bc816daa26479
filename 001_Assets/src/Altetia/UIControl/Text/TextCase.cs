namespace Altetia.UIControl.Text
{
	/**
	 * The case KTextInput forces its text into.
	 **/
	public enum TextCase
	{
		/// <summary>
		/// None leaves case unchanged, since validation handles only Lower and Upper.
		/// </summary>
		None,
		Lower,
		Upper
	}
}
