using System;
using System.IO;
using System.Linq;
using Caffeine.Editor.Build.Process;
using UnityEditor;
using UnityEngine;

namespace Caffeine.Editor.Management.Processes
{
    /// <summary>
    /// The method a builder project's batch-mode editor runs (-executeMethod, named in BuildProcessor):
    /// imports the course's scene package (-scenePath) and builds the scene's asset bundle for
    /// -buildTarget into Assets/Builds, where BuildProcessManager.CopyBuildForNode picks it up. Progress
    /// lines go to the -buildLog file the parent watches; failures exit with an ExitCodes value.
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
            void Log(string message)
            {
                Debug.Log(message);
                if (!string.IsNullOrEmpty(buildLog)) File.AppendAllText(buildLog, message + Environment.NewLine);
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
            }
            catch (Exception e)
            {
                Log("Build failed: " + e.Message);
                EditorApplication.Exit((int)ExitCodes.ExceptionWithProcessingBuildingPackagedScene);
                return;
            }
            EditorApplication.Exit(0);
        }
    }
}
