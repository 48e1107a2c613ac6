/*
 * Builds random digit strings, and time-stamped names from them. All calls draw from one static
 * Random.
 */
using System;
using System.Text;

namespace BrileVel.Utility
{
    public class Rand
    {
        private static Random random = new Random();

        // 指定位数的随机数字
        public static string Number(int length)
        {
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < length; i++)
            {
                // Next(10) gives 0 to 9, one digit per pass. A length of 0 or less gives an empty
                // string.
                builder.Append(random.Next(10));
            }
            return builder.ToString();
        }
        // 以时间生成的随机文件名
        public static string RamTime()
        {
            // 17 digits of local time down to the millisecond, then four random digits: 21
            // characters.
            return DateTime.Now.ToString("yyyyMMddHHmmssfff") + Number(4);
        }
    }
}
