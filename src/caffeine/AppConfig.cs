using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace caffeine
{
    /// <summary>
    /// Service settings read from AppConfig.json beside the executable: the API host, the
    /// realtime and metrics URLs, audio bitrates and switches. EndpointHosts maps a host named in
    /// the code to the one to use instead (HttpUtilities.AdjustEndpoint).
    /// </summary>
    public class AppConfig
    {
        public const string kFileName = "AppConfig.json";

        private static AppConfig _sharedInstance;
        public static AppConfig SharedInstance
        {
            get { return _sharedInstance ?? (_sharedInstance = Load(Path.Combine(AppContext.BaseDirectory, kFileName))); }
            set { _sharedInstance = value; }
        }

        public string RoadhogHost { get; set; }
        public string ShepardHost { get; set; }
        public Dictionary<string, string> URLs { get; set; } = new Dictionary<string, string>();
        public Dictionary<string, string> EndpointHosts { get; set; } = new Dictionary<string, string>();
        public uint? GameAudioBitrate { get; set; }
        public uint? WebcamAudioBitrate { get; set; }
        public bool CanStreamUnsupportedGames { get; set; }
        public bool DisableLogUpload { get; set; }

        /// <summary>
        /// A missing file gives the defaults: no URLs and no host changes.
        /// </summary>
        public static AppConfig Load(string path)
        {
            return File.Exists(path) ? JsonConvert.DeserializeObject<AppConfig>(File.ReadAllText(path)) : new AppConfig();
        }

        public string URLForKey(string key)
        {
            return URLs.TryGetValue(key, out string url) ? HttpUtilities.AdjustEndpoint(url) : null;
        }
    }
}
