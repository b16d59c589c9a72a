using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Caffeine.Auth.Tools;
using Caffeine.Editor.Build.Process;
using Caffeine.Runtime.Core.Config;
using Caffeine.Runtime.Core.Models;
using Caffeine.Runtime.Core.Utilities;
using Caffeine.Runtime.Transfers;
using Caffeine.Utilities;
using UnityEditor;
using UnityEngine;

namespace Caffeine.Editor.Management.Processes
{
    /// <summary>
    /// The method a builder project's batch-mode editor runs (-executeMethod, named in BuildProcessor):
    /// imports the course's scene package (-scenePath) and builds the scene's asset bundle for
    /// -buildTarget into Assets/Builds, where BuildProcessManager.CopyBuildForNode picks it up. Given the
    /// node's work folder (-nodePath) and the session (-jwtPath), and no -bypassUpload, the bundle is then
    /// uploaded as the node's bundle asset for the target. Progress lines go to the -buildLog file the parent
    /// watches, tagged [BUILDER] or [UPLOADER] ("-upload" lines); failures exit with an ExitCodes value.
    /// </summary>
    public static class ImportProcess
    {
        public static void StartBuildForScenePackagePath()
        {
            string[] args = Environment.GetCommandLineArgs();
            string Arg(string name)
            {
                int index = Array.IndexOf(args, name);
                return index >= 0 && index + 1 < args.Length ? args[index + 1] : null;
            }

            string buildLog = Arg("-buildLog");
            void Log(string message, string tag = "[BUILDER]")
            {
                Debug.Log(message);
                if (!string.IsNullOrEmpty(buildLog)) File.AppendAllText(buildLog, tag + " " + message + Environment.NewLine);
            }

            string scenePackagePath = Arg("-scenePath");
            if (!Enum.TryParse(Arg("-buildTarget"), out BuildTarget target)) target = BuildTarget.StandaloneWindows64;

            try
            {
                Log("Importing scene package...");
                AssetDatabase.ImportPackage(scenePackagePath, false);
            }
            catch (Exception e)
            {
                Log("Import failed: " + e.Message);
                EditorApplication.Exit((int)ExitCodes.ExceptionWithPackageImportProcess);
                return;
            }

            string projectRoot = Path.GetDirectoryName(Application.dataPath);
            string scenePath = Directory.Exists(Application.dataPath)
                ? Directory.GetFiles(Application.dataPath, "*.unity", SearchOption.AllDirectories).FirstOrDefault()
                : null;
            if (scenePath == null)
            {
                Log("No scene in the package");
                EditorApplication.Exit((int)ExitCodes.SceneNotFound);
                return;
            }

            string bundlePath = null;
            try
            {
                Log("Building asset bundle...");
                string sceneName = Path.GetFileNameWithoutExtension(scenePackagePath);
                var build = new AssetBundleBuild
                {
                    assetBundleName = $"{sceneName}_{target.ToString().ToLower()}.bundle",
                    assetNames = new[] { Path.GetRelativePath(projectRoot, scenePath).Replace('\\', '/') }
                };
                var manifest = BuildPipeline.BuildAssetBundles(Path.Combine(Application.dataPath, "Builds"), new[] { build }, BuildAssetBundleOptions.None, target);
                if (manifest == null)
                {
                    Log("Asset bundle creation failed");
                    EditorApplication.Exit((int)ExitCodes.FailedAssetBundleCreation);
                    return;
                }
                Log("Build finished: " + build.assetBundleName);
                bundlePath = Path.Combine(Application.dataPath, "Builds", build.assetBundleName);
            }
            catch (Exception e)
            {
                Log("Build failed: " + e.Message);
                EditorApplication.Exit((int)ExitCodes.ExceptionWithProcessingBuildingPackagedScene);
                return;
            }

            string nodePath = Arg("-nodePath"), jwtPath = Arg("-jwtPath");
            if (string.IsNullOrEmpty(nodePath) || string.IsNullOrEmpty(jwtPath) || args.Contains("-bypassUpload"))
            {
                EditorApplication.Exit(0);
                return;
            }
            Session.InitForBuilderWithJWTPath(jwtPath);
            UploadBundle(nodePath, bundlePath, target, Log).ContinueWith(upload =>
            {
                if (upload.IsFaulted) Log("-upload Upload failed: " + upload.Exception.GetBaseException().Message, "[UPLOADER]");
                EditorApplication.Exit(upload.IsFaulted ? (int)ExitCodes.ExceptionWithBuildUploadProcess : upload.Result);
            });
        }

        private static async Task<int> UploadBundle(string nodePath, string bundlePath, BuildTarget target, Action<string, string> log)
        {
            // A batch-mode editor skips the start-up that loads the server configuration.
            await Config.InitEditorAsync(Application.dataPath, Application.persistentDataPath, Config.SERVER_ENVIROMENT.SERVER_CONFIG_PRODUCTION);
            string nodeFile = Directory.GetFiles(nodePath, "*" + Utilities.Nodes.NODE_EXT).FirstOrDefault();
            Node node = nodeFile == null ? null : await RapidSyncBase.ReadLocalNodeAsync(nodeFile.Substring(0, nodeFile.Length - Utilities.Nodes.NODE_EXT.Length));
            if (node == null) return (int)ExitCodes.NodeMissing;
            string dataType = target switch
            {
                BuildTarget.StandaloneWindows64 => BundleStandaloneWinMetaData.DataType,
                BuildTarget.StandaloneOSX => BundleStandaloneMacMetaData.DataType,
                BuildTarget.Android => BundleAndroidMetaData.DataType,
                BuildTarget.iOS => BundleIOsMetaData.DataType,
                _ => BundleMetaData.DataType
            };

            var file = new FileInfo(bundlePath);
            Asset asset = (await node.GetNodeAssets())?.FirstOrDefault(a => a.MetaData?.DataType == dataType)
                ?? await new AssetCreate((int)node.Id, file.Name, file.Length, new AssetMetaData { DataType = dataType }).CreateAssetAsync();
            var upload = new Upload(asset.Key, file.FullName);
            upload.Progress += (transfer, progress) => log($"-upload {progress:0}%", "[UPLOADER]");
            await upload.Start(t => { });
            asset.Length = file.Length;
            asset.MetaData.Checksum = HashUtility.GetMD5ChecksumFromFilePath(file.FullName);
            await asset.UpdateAssetAsync();
            log("-upload Upload finished", "[UPLOADER]");
            return 0;
        }
    }
}
