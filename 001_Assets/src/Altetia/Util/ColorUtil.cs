using System;
using UnityEngine;

namespace Altetia.Util
{
	public static class ColorUtil
	{
		/// <summary>A colour from "0xRRGGBBAA".</summary>
		public static Color32 HexToColor32(string _hex)
		{
			uint value = Convert.ToUInt32(_hex, 16);
			return new Color32((byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value);
		}

		/// <summary>The colour as "RRGGBB", as in a rich-text color tag.</summary>
		public static string ToHexStringRGB(this Color _color)
		{
			Color32 color = _color;
			return color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2");
		}
	}
}
