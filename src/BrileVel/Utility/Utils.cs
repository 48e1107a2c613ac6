/*
 * Small string checks: membership in an array or a comma list, digits only, and truncation with a
 * tail.
 */
using System.Linq;

namespace BrileVel.Utility
{
    public class Utils
    {
        // 字符串是否在数组中
        public static bool InArray(string str, string[] array)
        {
            return array != null && array.Contains(str);
        }
        // 字符串是否在逗号分隔的列表中
        public static bool InArray(string str, string list)
        {
            // Items are not trimmed, so in "a, b" the second item is " b" and does not match "b".
            return InArray(str, list.Split(','));
        }
        // 是否纯数字，空串不是
        public static bool IsNumericString(string str)
        {
            // Only ASCII digits pass, so "-1", "1.5" and "" are all false.
            return !string.IsNullOrEmpty(str) && str.All(c => c >= '0' && c <= '9');
        }
        // 截取前length个字符，截断时追加tail
        public static string GetSubString(string str, int length, string tail)
        {
            // The tail is added only when the string is cut: ("abcdef", 3, "...") gives "abc...",
            // while ("abc", 3, "...") gives "abc".
            return str.Length > length ? str.Substring(0, length) + tail : str;
        }
    }
}
