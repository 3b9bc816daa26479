using System.Collections.Generic;

namespace Altetia.Util
{
	public static class StringParser
	{
		/// <summary>Replaces each "{key}" in the text with its value.</summary>
		public static string ParseVars(string _text, Dictionary<string, string> _vars)
		{
			foreach (KeyValuePair<string, string> pair in _vars)
			{
				_text = _text.Replace("{" + pair.Key + "}", pair.Value);
			}
			return _text;
		}
	}
}
