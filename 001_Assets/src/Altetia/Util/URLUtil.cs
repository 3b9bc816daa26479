/*
 * Appends URL-escaped key=value pairs to a URL; a null value is written as an empty value, as in
 * "k=".
 */
using System;
using System.Collections.Generic;

namespace Altetia.Util
{
	public static class URLUtil
	{
		public static string AppendQueryParams(string _url, string _key, string _value)
		{
			// Any "?" already in the URL makes the join "&": "a?x=1" plus b and c gives
			// "a?x=1&b=c".
			string separator = _url.Contains("?") ? "&" : "?";
			return _url + separator + Uri.EscapeDataString(_key) + "=" + Uri.EscapeDataString(_value ?? string.Empty);
		}

		public static string AppendQueryParams(string _url, Dictionary<string, string> _params)
		{
			if (_params == null)
			{
				return _url;
			}
			foreach (KeyValuePair<string, string> pair in _params)
			{
				_url = AppendQueryParams(_url, pair.Key, pair.Value);
			}
			return _url;
		}
	}
}
