/*
 * Encrypts and decrypts strings with DES, using the same scheme as the AES helper. The key string
 * is shaped to 8 characters, data passes through a CryptoStream into a MemoryStream, and the
 * result is exchanged as Base64.
 */
using System.Security.Cryptography;
using System.Text;
using System.IO;
using System;

namespace BrileVel.Utility
{
    public class DESHelper
    {
		/// <summary>
		/// Fixed 8-byte IV, matching the DES block size, shared by Encrypt and Decrypt.
		/// </summary>
		private static byte[] Keys = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

		public static string Encrypt(string encryptString, string encryptKey)
        {
			encryptKey = Utils.GetSubString(encryptKey, 8, string.Empty);
			// Padding with spaces to 8 characters gives an 8-byte key for ASCII input, the size
			// DES requires.
			encryptKey = encryptKey.PadRight(8, ' ');
			byte[] rgbKey = Encoding.UTF8.GetBytes(encryptKey.Substring(0, 8));
			byte[] rgbIV = Keys;
			byte[] inputByteArray = Encoding.UTF8.GetBytes(encryptString);
			DESCryptoServiceProvider dCSP = new DESCryptoServiceProvider();
			MemoryStream mStream = new MemoryStream();
			CryptoStream cStream = new CryptoStream(mStream, dCSP.CreateEncryptor(rgbKey, rgbIV), CryptoStreamMode.Write);
			cStream.Write(inputByteArray, 0, inputByteArray.Length);
			// FlushFinalBlock writes the padded last block; without it the output would lack its
			// final bytes.
			cStream.FlushFinalBlock();
			return Convert.ToBase64String(mStream.ToArray());
		}

		public static string Decrypt(string decryptString, string decryptKey)
		{
			try
			{
				decryptKey = Utils.GetSubString(decryptKey, 8, string.Empty);
				decryptKey = decryptKey.PadRight(8, ' ');
				byte[] rgbKey = Encoding.UTF8.GetBytes(decryptKey);
				byte[] rgbIV = Keys;
				byte[] inputByteArray = Convert.FromBase64String(decryptString);
				DESCryptoServiceProvider DCSP = new DESCryptoServiceProvider();
				MemoryStream mStream = new MemoryStream();
				CryptoStream cStream = new CryptoStream(mStream, DCSP.CreateDecryptor(rgbKey, rgbIV), CryptoStreamMode.Write);
				cStream.Write(inputByteArray, 0, inputByteArray.Length);
				cStream.FlushFinalBlock();
				return Encoding.UTF8.GetString(mStream.ToArray());
			}
			catch
			{
				// Errors such as bad Base64 or a wrong key yield an empty string.
				return string.Empty;
			}
		}
    }
}
