using System.Security.Cryptography;
using System.Text;

namespace Altetia.Util
{
	public static class MD5Util
	{
		/// <summary>The MD5 hash of the bytes as lowercase hex, as the asset manifest writes it.</summary>
		public static string MD5HashToHexString(byte[] _bytes)
		{
			byte[] hash = MD5.HashData(_bytes);
			StringBuilder builder = new StringBuilder(hash.Length * 2);
			foreach (byte b in hash)
			{
				builder.Append(b.ToString("x2"));
			}
			return builder.ToString();
		}
	}
}
