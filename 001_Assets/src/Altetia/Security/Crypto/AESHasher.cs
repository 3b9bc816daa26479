using System;
using System.Security.Cryptography;
using System.IO;
using System.Text;

namespace Altetia.Security.Crypto
{
	public static class AESHasher
	{
		private const string PUBLIC_SALT = "SALT_PLACEHOLDER";

		#region Key Generation

		/// <summary>
		/// Derives a 16-byte key from the given passphrase with PBKDF2 (Rfc2898DeriveBytes) and the
		/// fixed salt. The same passphrase always gives the same key, and 16 bytes is also the AES
		/// block size required for the IV below.
		/// </summary>
		public static byte[] GetHashKey(string hashKey)
		{
			UTF8Encoding utf8Encoding = new UTF8Encoding();
			byte[] hashSalt = utf8Encoding.GetBytes (PUBLIC_SALT);
			Rfc2898DeriveBytes rfc2898DeriveBytes = new Rfc2898DeriveBytes (hashKey, hashSalt);
			return rfc2898DeriveBytes.GetBytes (16);
		}
		
		#endregion

		#region Encryption (string)

		/// <summary>
		/// Returns Base64 text. Decrypt(byte[], string) expects that same Base64 form.
		/// </summary>
		public static string Encrypt(byte[] key, string stringToEncrypt)
		{
			byte[] encryptedData = Encrypt (key, Encoding.UTF8.GetBytes (stringToEncrypt));
			return System.Convert.ToBase64String (encryptedData);
		}


		#endregion

		#region Encryption (byte[])

		/// <summary>
		/// Key and padding must match Decrypt exactly. With zero padding, the output is rounded up
		/// to whole 16-byte blocks, e.g. 20 input bytes give 32 output bytes.
		/// </summary>
		public static byte[] Encrypt(byte[] key, byte[] dataToEncrypt)
		{
			AesManaged aesManaged = new AesManaged ();

			// NOTE: Both key and IV set to raw key byte array because it is curently 16 bytes, which matches the requirement
			// for an IV. If a longer key is used, this code should be modified accordingly.
			aesManaged.IV = aesManaged.Key = key;

			aesManaged.Padding = PaddingMode.Zeros;		// We probably want to use ISO10126 in a production environment.


			using (MemoryStream outputMemoryStream = new MemoryStream ())
			{
				using (CryptoStream cryptoStream = new CryptoStream (outputMemoryStream, aesManaged.CreateEncryptor(), CryptoStreamMode.Write))
				{
					cryptoStream.Write(dataToEncrypt, 0, dataToEncrypt.Length);
					cryptoStream.FlushFinalBlock();	// this is probably redundant because Close() will call it, sounds.
					cryptoStream.Close ();

					// ToArray still works after the CryptoStream has closed the memory stream.
					return outputMemoryStream.ToArray();
				}
			}
		}

		#endregion

		#region Decryption (string)

		/// <summary>
		/// FromBase64String throws FormatException on text that is not Base64. Zero padding is not
		/// stripped on decryption, so the string can end in '\0' characters.
		/// </summary>
		public static string Decrypt(byte[] key, string encryptedString)
		{
			byte[] decryptedData = Decrypt (key, System.Convert.FromBase64String (encryptedString));

			return Encoding.UTF8.GetString(decryptedData, 0, decryptedData.Length);
		}
		
		#endregion

		#region Decryption (byte[])
		
		/// <summary>
		/// Output keeps the zero bytes added as padding, so its length is always a multiple of 16.
		/// </summary>
		public static byte[] Decrypt(byte[] key, byte[] encryptedData)
		{
			AesManaged aesManaged = new AesManaged ();

			// NOTE: Both key and IV set to raw key byte array because it is curently 16 bytes, which matches the requirement
			// for an IV. If a longer key is used, this code should be modified accordingly.
			aesManaged.Key = key;
			aesManaged.IV = key;

			aesManaged.Padding = PaddingMode.Zeros;		// We probably want to use ISO10126 in a production environment.

			using (MemoryStream outputMemoryStream = new MemoryStream ())
			{
				using (CryptoStream cryptoStream = new CryptoStream (outputMemoryStream, aesManaged.CreateDecryptor(), CryptoStreamMode.Write))
				{
					cryptoStream.Write(encryptedData, 0, encryptedData.Length);
					cryptoStream.Flush ();		// this is probably redundant because Close() will call it, sounds.
					cryptoStream.Close ();

					return outputMemoryStream.ToArray ();
				}
			}
		}
		
		#endregion
	}
}
