/*
 * Reversible character shift: encryption adds 8 to each UTF-16 code unit and decryption subtracts
 * 8.
 */
using UnityEngine;
namespace BrileVel.Utility
{
    public class EncryptHelper
    {
        /// <summary>
        /// 前端字符串加密算法
        /// </summary>
        /// <param name="str">原字符串</param>
        /// <returns>加密后的字符串</returns>
        public static string EnCryptStr(string str)
        {
            string tempStr = string.Empty;
            for(int i=0;i<str.Length;i++)
            {
                // 10 - 2 = 8, so "A" (65) becomes "I" (73), and DeCryptStr maps it back.
                tempStr += (char)((int)str[i] + 10 - 2);
            }

            return tempStr;
        }
        /// <summary>
        /// 前端字符串解密算法
        /// </summary>
        /// <param name="str">加密后的字符串</param>
        /// <returns>原字符串</returns>
        public static string DeCryptStr(string str)
        {
            string tempStr = string.Empty;
            for(int i=0;i<str.Length;i++)
            {
                tempStr += (char)((int)str[i] - 10 + 2);
            }

            return tempStr;

        }
    }
}
