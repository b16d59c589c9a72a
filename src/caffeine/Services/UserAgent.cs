/*
 * Keeps one lazily created instance that holds device and app details, filled from Unity's
 * SystemInfo and Application.
 */
using UnityEngine;

namespace Caffeine.Services
{
    public sealed class UserAgent
    {
        private UserAgent() { }
        private static readonly System.Lazy<UserAgent> Singleton = new System.Lazy<UserAgent>(() => new UserAgent());
        public static UserAgent Instance => Singleton.Value;

        public string DeviceName = "";
        public string DeviceOS = "";
        public string DevicePlatform = "";
        public string DeviceType = "";
        public string AppVersion = "";
        public string App = "";

        [RuntimeInitializeOnLoadMethod]
        static void Initialize()
        {
            // Runs automatically when the runtime loads. Until then every field is an empty
            // string, and App stays empty afterwards as well.
            Instance.DeviceName = SystemInfo.deviceName ?? "";
            Instance.DeviceOS = SystemInfo.operatingSystem ?? "";
            Instance.DevicePlatform = Application.platform.ToString() ?? "";
            Instance.DeviceType = SystemInfo.deviceType.ToString();
            Instance.AppVersion = Application.version ?? "";
            Instance.App = "";
        }
    }
}
