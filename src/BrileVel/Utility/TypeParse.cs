/*
 * Lenient conversions: the object's ToString is trimmed and parsed. Null or unparsable input gives
 * the default, which is 0 for the one-argument form.
 */
using System.Globalization;

namespace BrileVel.Utility
{
    public class TypeParse
    {
        public static int StrToInt(object obj)
        {
            return StrToInt(obj, 0);
        }
        // 转换失败返回默认值
        public static int StrToInt(object obj, int defValue)
        {
            int value;
            return obj != null && int.TryParse(obj.ToString().Trim(), out value) ? value : defValue;
        }
        public static float StrToFloat(object obj, float defValue)
        {
            float value;
            // Invariant culture with the Float style accepts "1.5" and "1e3" on any locale. A
            // comma decimal such as "1,5" falls back to the default.
            return obj != null && float.TryParse(obj.ToString().Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defValue;
        }
        public static string ObjToString(object obj)
        {
            return obj == null ? string.Empty : obj.ToString();
        }
    }
}
