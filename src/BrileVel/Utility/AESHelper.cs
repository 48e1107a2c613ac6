/*
 * Encrypts and decrypts strings with AES (Rijndael). Text is UTF-8 encoded, transformed with a key
 * built from the caller's string and the class's fixed IV, and carried as Base64. Both methods
 * prepare the key the same way, so a string decrypts only under the key string it was encrypted
 * with.
 */
using System.Security.Cryptography;
using System.Text;
using System;

namespace BrileVel.Utility {

   public class AESHelper {

        //默认密钥向量  
		private static byte[] Keys = {0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00};  

        /// <summary>    
        /// AES加密算法    
        /// </summary>    
        /// <param name="encryptString">明文字符串</param>    
        /// <returns>密文字符串</returns>    
        public static string Encrypt(string encryptString, string encryptKey)
        {
			encryptKey = Utils.GetSubString(encryptKey, 32, string.Empty);
			// Padding with spaces to at least 32 characters keeps Substring(0,32) in range; a key
			// that reaches here as "abc" becomes "abc" plus 29 spaces, 32 UTF-8 bytes, so a
			// 256-bit key.
			encryptKey = encryptKey.PadRight(32, ' ');
            RijndaelManaged rijndaelCipher = new RijndaelManaged();
            rijndaelCipher.Key = Encoding.UTF8.GetBytes(encryptKey.Substring(0,32));
			rijndaelCipher.IV = Keys;
			ICryptoTransform transform = rijndaelCipher.CreateEncryptor();
            byte[] plainText = Encoding.UTF8.GetBytes(encryptString);
            byte[] cipherBytes = transform.TransformFinalBlock(plainText, 0, plainText.Length);
            return Convert.ToBase64String(cipherBytes);
        }

        /// <summary>    
        /// AES解密    
        /// </summary>    
        /// <param name="decryptString">密文字符串</param>    
        /// <returns>明文字符串</returns>    
        public static string Decrypt(string decryptString, string decryptKey)
        {
			try {
				decryptKey = Utils.GetSubString(decryptKey, 32, string.Empty);
				decryptKey = decryptKey.PadRight(32, ' ');
				RijndaelManaged rijndaelCipher = new RijndaelManaged();
				rijndaelCipher.Key = Encoding.UTF8.GetBytes(decryptKey);
				rijndaelCipher.IV = Keys;
				ICryptoTransform transform = rijndaelCipher.CreateDecryptor();
				byte[] encryptedData = Convert.FromBase64String(decryptString );
				byte[] plainText = transform.TransformFinalBlock(encryptedData, 0, encryptedData.Length);
				return Encoding.UTF8.GetString(plainText);
			}
			catch {
				return string.Empty;
			}
        }
    }
}
