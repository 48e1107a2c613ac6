/*
 * Holds the static app credentials, version and API base URL that ArUtils uses to sign and address
 * every server request.
 */
using UnityEngine;
namespace BrileVel.Configuration
{
    public class AppConfig:MonoBehaviour{
        public static string AppKey = "YOUR_APP_KEY";
        public static string AppIdentifier = "com.example.arcards";
        public static string AppVersion = "2.0.0";
        public static string AppSecret = "YOUR_APP_SECRET";
        public static string ApiPostUrl = "https://api.example/v1/";
        
    }
}
