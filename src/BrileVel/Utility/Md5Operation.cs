/*
 * Hashes a string with MD5 and returns the digest as 32 uppercase hexadecimal characters.
 */
using System.Security.Cryptography;
using System.Text;
using System;

namespace BrileVel.Utility {
    public class Md5Operation {

        #region 加解密
        /// <summary>
        /// 用MD5对字符串进行加密
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string Md5StringEncrypt(string data) {
            // Encoding.Default is the platform's default encoding, so non-ASCII input can hash
            // differently than with GHttp.GetMD5Hash, which uses UTF-8.
            byte[] bytedata = Encoding.Default.GetBytes(data);
            byte[] md5byte = MD5Encrypt(bytedata);
            data = BitConverter.ToString(md5byte);
            // BitConverter yields pairs like "4F-A2"; dropping the dashes and uppercasing gives
            // the final form.
            data = data.Replace("-", string.Empty).ToUpper();
            return data;
        }

        /// <summary>
        /// MD5算法进行加密
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private static byte[] MD5Encrypt(byte[] data) {
            using (MD5CryptoServiceProvider md5Hasher = new MD5CryptoServiceProvider()) {
                return md5Hasher.ComputeHash(data);
            }
        }
        #endregion
    }
}
