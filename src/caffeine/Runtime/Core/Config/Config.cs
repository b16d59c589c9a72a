/*
 * Resolves the service base URIs for one deployment environment and keeps them in static state
 * shared across the app. Initialization first tries a deploymentData.json copy under StoragePath.
 * It then asks the server through Adapter for the full table, rewrites that file and picks the
 * section for the chosen environment. The Started, Finished and Error events bracket this work,
 * and Finished fires as soon as usable URIs exist, which with a disk copy is before the server
 * refresh. StoragePath and DataPath set here are read by the cache and path helpers.
 */
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Caffeine.Runtime.Core.Models;
using Caffeine.Services;
using Caffeine.Services.Configuration.Requests;
using Newtonsoft.Json;

namespace Caffeine.Runtime.Core.Config
{
    public class Config
    {
        #region Fields & Consts
        /// <summary>
        /// Each value selects one of the four ConfigDeploymentData sections and one lowercase name
        /// in GetDeploymentType.
        /// </summary>
        public enum SERVER_ENVIROMENT
        {
            SERVER_CONFIG_LOCAL,
            SERVER_CONFIG_DEVELOPMENT,
            SERVER_CONFIG_STAGING,
            SERVER_CONFIG_PRODUCTION
        }

        /// <summary>
        /// Null until InitAsync assigns it. It may first hold the disk section and later be
        /// replaced by the server section.
        /// </summary>
        public static ConfigDeploymentURIs URIs;
        /// <summary>
        /// Application path passed to InitAsync. The static ConfigPaths helpers build Resources
        /// paths from it.
        /// </summary>
        public static string DataPath;
        public static string Environment;
        /// <summary>
        /// Assigned by both load methods before any file access. Cache file paths and the
        /// ConfigPaths cache paths are built from it.
        /// </summary>
        public static string StoragePath;

        public static string CourseEdit = "redirect/content-edit/";
        public static string Categories = "redirect/content-root/";
        public static string AdminURL = "https://admin.example/";

        /// <summary>
        /// Deployment keys sent with the config request; InitEditorAsync uses the editor key and
        /// InitViewerAsync the viewer key.
        /// </summary>
        protected static string editorDeploymentKey = "EDITOR_DEPLOYMENT_KEY_PLACEHOLDER";
        protected static string viewerDeploymentKey = "VIEWER_DEPLOYMENT_KEY_PLACEHOLDER";
        #endregion

        #region Properties & Events
        /// <summary>
        /// OnInitializeFinished fires at most once per InitAsync call. OnInitializeError receives
        /// only the message, and the exception is still rethrown.
        /// </summary>
        public static System.Action OnInitializeStarted;
        public static System.Action OnInitializeFinished;
        public static System.Action<string> OnInitializeError;

        /// <summary>
        /// Null when StoragePath is null or empty, and File.Exists(null) returns false, so
        /// ConfigFileExists is then false.
        /// </summary>
        private static string ConfigFilePath => string.IsNullOrEmpty(StoragePath) ? null : Path.Combine(StoragePath, "deploymentData.json");

        public static bool ConfigFileExists => System.IO.File.Exists(ConfigFilePath);

        /// <summary>
        /// Set true once URIs are available from either source and never reset here, even if a
        /// later refresh fails.
        /// </summary>
        public static bool IsInitialized { get; private set; }
        #endregion

        #region Methods IO
        /// <summary>
        /// Sends the key and the runtime environment name ("editor" or "viewer") through Adapter
        /// and returns the response value.
        /// </summary>
        protected static async Task<ConfigDeploymentData> GetConfigAsync(string runtimeEnvironment, string key)
        {
            var request = new ConfigGetRequest()
            {
                Key = key,
                Environment = runtimeEnvironment
            };

            var response = await Caffeine.Services.Adapter.ProcessRequestAsync<Caffeine.Auth.Models.None, ConfigDeploymentData>(request);
            return response.Value;
        }

        /// <summary>
        /// Sets StoragePath as a side effect. It returns null when there is no file or the file
        /// parses to null, and any read or parse error is wrapped in a new exception.
        /// </summary>
        protected static ConfigDeploymentURIs LoadDeploymentConfigFromDisk(string storagePath, SERVER_ENVIROMENT serverEnviroment)
        {
            StoragePath = storagePath;

            ConfigDeploymentData currentDeployment = null;
            try
            {
                if (ConfigFileExists)
                    currentDeployment = ReadDeploymentData(ConfigFilePath);
            }
            catch (Exception e)
            {
                throw new Exception("Error reading config file from disk", e);
            }

            if (currentDeployment == null)
                return null;

            // The chosen section can itself be null when the JSON lacks it, and InitAsync then
            // treats the result like a missing file.
            switch (serverEnviroment)
            {
                case SERVER_ENVIROMENT.SERVER_CONFIG_LOCAL: return currentDeployment.Local;
                case SERVER_ENVIROMENT.SERVER_CONFIG_DEVELOPMENT: return currentDeployment.Development;
                case SERVER_ENVIROMENT.SERVER_CONFIG_STAGING: return currentDeployment.Staging;
                case SERVER_ENVIROMENT.SERVER_CONFIG_PRODUCTION: return currentDeployment.Production;
                default: throw new Exception("invalid server config type");
            }
        }

        /// <summary>
        /// Fetches the full table from the server and writes all of it to disk before choosing a
        /// section, so a later disk load can serve any environment.
        /// </summary>
        protected static async Task<ConfigDeploymentURIs> GetDeploymentConfigAsync(string runtimeEnvironment, string deploymentKey, string storagePath, SERVER_ENVIROMENT serverEnviroment)
        {
            StoragePath = storagePath;

            ConfigDeploymentData deploymentData = null;
            try
            {
                var temp = await GetConfigAsync(runtimeEnvironment, deploymentKey);

                if (temp != null)
                {
                    deploymentData = temp;
                    // A failing write, such as a missing storage folder, lands in the catch below
                    // and is reported as a server retrieval error.
                    WriteDeploymentData(ConfigFilePath, deploymentData);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error retrieving config file from server", ex);
            }

            // A null server response leaves deploymentData null and is reported by this unwrapped
            // exception.
            if (deploymentData == null)
                throw new Exception("Error retrieving config file from server");

            switch (serverEnviroment)
            {
                case SERVER_ENVIROMENT.SERVER_CONFIG_LOCAL: return deploymentData.Local;
                case SERVER_ENVIROMENT.SERVER_CONFIG_DEVELOPMENT: return deploymentData.Development;
                case SERVER_ENVIROMENT.SERVER_CONFIG_STAGING: return deploymentData.Staging;
                case SERVER_ENVIROMENT.SERVER_CONFIG_PRODUCTION: return deploymentData.Production;
                default: throw new Exception("invalid server config type");
            }
        }

        /// <summary>
        /// Reads the whole file synchronously with one Read call, decodes it as UTF-8 and parses
        /// the JSON. FileMode.Open throws on a missing file, so callers check existence first.
        /// </summary>
        protected static ConfigDeploymentData ReadDeploymentData(string filePath)
        {
            using (FileStream sourceStream = File.Open(filePath, FileMode.Open))
            {
                byte[] buffer = new byte[sourceStream.Length];
                sourceStream.Read(buffer, 0, buffer.Length);
                UTF8Encoding temp = new UTF8Encoding();
                string stringResult = temp.GetString(buffer);

                return JsonConvert.DeserializeObject<ConfigDeploymentData>(stringResult);
            }
        }

        /// <summary>
        /// FileMode.Create truncates any existing file, so each write replaces the previous table
        /// entirely.
        /// </summary>
        protected static void WriteDeploymentData(string filePath, ConfigDeploymentData deploymentURIs)
        {
            using (FileStream sourceStream = File.Open(filePath, FileMode.Create))
            {
                string stringResult = JsonConvert.SerializeObject(deploymentURIs);
                UTF8Encoding temp = new UTF8Encoding();
                byte[] buffer = temp.GetBytes(stringResult);
                sourceStream.Write(buffer, 0, buffer.Length);
            }
        }
        #endregion

        #region Helpers

        /// <summary>
        /// Any value outside the four members maps to "unknown".
        /// </summary>
        protected static string GetDeploymentType(SERVER_ENVIROMENT serverConfigType)
        {
            switch (serverConfigType)
            {
                case SERVER_ENVIROMENT.SERVER_CONFIG_LOCAL:
                    return "local";
                case SERVER_ENVIROMENT.SERVER_CONFIG_DEVELOPMENT:
                    return "development";
                case SERVER_ENVIROMENT.SERVER_CONFIG_STAGING:
                    return "staging";
                case SERVER_ENVIROMENT.SERVER_CONFIG_PRODUCTION:
                    return "production";
                default:
                    return "unknown";
            }
        }
        #endregion

        #region Methods Init
        /// <summary>
        /// With a usable disk section, the app is marked initialized and Finished fires, and then
        /// the server refresh runs. If that refresh throws, URIs keeps the disk value, yet the
        /// Error event fires and the exception propagates. Without a disk section, the server
        /// result is awaited first, and Finished fires only after it succeeds.
        /// </summary>
        protected static async Task InitAsync(string runtimeEnvironment, string deploymentKey, string applicationPath, string storagePath, SERVER_ENVIROMENT enviroment)
        {
            // Started fires before any work, even when initialization later fails.
            Config.OnInitializeStarted?.Invoke();
            Config.DataPath = applicationPath;
            Config.Environment = Config.GetDeploymentType(enviroment);

            try
            {
                URIs = LoadDeploymentConfigFromDisk(storagePath, enviroment);

                if (URIs != null)
                {
                    Config.IsInitialized = true;
                    Config.OnInitializeFinished?.Invoke();

                    URIs = await GetDeploymentConfigAsync(runtimeEnvironment, deploymentKey, storagePath, enviroment);
                }
                else
                {
                    URIs = await GetDeploymentConfigAsync(runtimeEnvironment, deploymentKey, storagePath, enviroment);

                    Config.IsInitialized = true;
                    Config.OnInitializeFinished?.Invoke();
                }
            }
            catch (Exception e)
            {
                Config.OnInitializeError?.Invoke(e.Message);
                throw;
            }
        }

        /// <summary>
        /// Editor and viewer initialization differ only in the runtime environment string and the
        /// key, and tempDirectoryPath becomes StoragePath.
        /// </summary>
        public static async Task InitEditorAsync(string applicationPath, string tempDirectoryPath, SERVER_ENVIROMENT serverConfigType)
        {
            await InitAsync("editor", Config.editorDeploymentKey, applicationPath, tempDirectoryPath, serverConfigType);
        }

        public static async Task InitViewerAsync(string applicationPath, string tempDirectoryPath, SERVER_ENVIROMENT serverConfigType)
        {
            await InitAsync("viewer", Config.viewerDeploymentKey, applicationPath, tempDirectoryPath, serverConfigType);
        }
        #endregion
    }

    /// <summary>
    /// Base URIs for each service within one environment, filled from JSON by field name.
    /// </summary>
    [Serializable]
    public class ConfigDeploymentURIs
    {
        public string AIURI;
        public string AnalyticURI;
        public string AssessmentURI;
        public string AuthURI;
        public string ContentURI;
        public string HeatmapURI;
        public string MultiplayerURI;
        public string TransferURI;
    }

    /// <summary>
    /// Shape of both deploymentData.json and the server response, with one URI set per environment.
    /// </summary>
    [Serializable]
    public class ConfigDeploymentData
    {
        public ConfigDeploymentURIs Local;
        public ConfigDeploymentURIs Development;
        public ConfigDeploymentURIs Staging;
        public ConfigDeploymentURIs Production;
    }
}
