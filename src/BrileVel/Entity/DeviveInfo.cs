/*
 * Builds a one-line summary of Unity SystemInfo values, with bare keys and quoted values, which
 * ArUtils attaches to its server requests as the deviceinfo field.
 */
using System.Text;
using UnityEngine;

namespace BrileVel.Entity
{
    public class DeviveInfo
    {
        // 设备信息，用于上报服务器
        public static string ToJson()
        {
            StringBuilder builder = new StringBuilder("{");
            builder.Append("OperatingSystem: \"").Append(SystemInfo.operatingSystem);
            builder.Append("\", SystemMemorySize: \"").Append(SystemInfo.systemMemorySize);
            builder.Append("\", GraphicsMemorySize: \"").Append(SystemInfo.graphicsMemorySize);
            builder.Append("\", GraphicsDeviceName: \"").Append(SystemInfo.graphicsDeviceName);
            builder.Append("\", GraphicsShaderLevel: \"").Append(SystemInfo.graphicsShaderLevel);
            builder.Append("\", GraphicsPixelFillrate: \"").Append(SystemInfo.graphicsPixelFillrate);
            builder.Append("\", SupportsShadows: \"").Append(SystemInfo.supportsShadows);
            builder.Append("\", SupportsRenderTextures: \"").Append(SystemInfo.supportsRenderTextures);
            builder.Append("\", DeviceUniqueIdentifier: \"").Append(SystemInfo.deviceUniqueIdentifier);
            // Ampersands are removed because ArUtils inserts this string unescaped into
            // form-encoded request bodies, where an & would start a new field.
            builder.Append("\", DeviceName: \"").Append(SystemInfo.deviceName.Replace("&", string.Empty));
            builder.Append("\", DeviceModel: \"").Append(SystemInfo.deviceModel);
            builder.Append("\"}");
            return builder.ToString();
        }
    }
}
