/*
 * Editor menu commands that launch an external viewer on already exported course files, or first
 * run a local export and standalone build and then launch. Both routes use GetNodePaths to turn
 * the open course node into a bundle path and a node-data path inside the node's work folder. They
 * then copy those two files under fixed names into a per-user build folder and start the
 * platform-specific viewer process. Build And Run is asynchronous: it shares _building and
 * _buildID with an editor-update callback that keeps an indefinite progress entry alive until the
 * build ends. Validation callbacks disable Run when the files are missing, and disable VR on
 * macOS.
 */
using Caffeine.Editor.Management;
using Caffeine.Editor.SO;
using Caffeine.Runtime.Core.Models;
using Caffeine.Scriptables.Cache;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using UnityEditor;
using UnityEngine;
using Debug = UnityEngine.Debug;
using BuildAndRunSettings = Caffeine.Scriptables.Cache.BuildAndRun;

namespace Caffeine.Editor.BuildAndRun
{
    public static class BuildTesting
    {
        [MenuItem("Caffeine/Build/VR/Run", false)]
        public static void LaunchLocalVR() => LaunchLocal(true);

        [MenuItem("Caffeine/Build/2D/Run", false)]
        public static void LaunchLocal() => LaunchLocal(false);

        private static void LaunchLocal(bool isVR)
        {
            // VR is rejected on macOS before any path lookup, so no copy happens and no viewer
            // starts.
            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX) && isVR)
            {
                EditorUtility.DisplayDialog("Unsupported", "VR Support for Mac Platform is currently unsupported", "Ok");
                return;                         
            }

            (Node currentNode, string bundlePath, string nodePath) = GetNodePaths();

            if (currentNode == null)
            {
                EditorUtility.DisplayDialog("Error", "Unable to detect a valid course module to build. Please try restarting Unity and/or reopening your course module.", "Ok");
                return;
            }

            // All three conditions must hold before launching. A failed copy, including an
            // exception turned into false by the copy helper, shows the copy error instead of
            // starting the viewer.
            if (File.Exists(bundlePath) && File.Exists(nodePath) && CopyBundleAndNodeForExternalLaunch(bundlePath, nodePath, isVR))
            {
                LaunchProcessForVR(isVR);
            }
            else
            {
                EditorUtility.DisplayDialog("Error", "Issues with copying the required assets to your BriraDor viewer. Please verify there are no build issues with your course module.",
                    "Ok");
            }
        }
     
        /// <summary>
        /// Unity calls methods registered with the validate flag set to true to decide whether the
        /// matching menu item is enabled. These two validators pair with the Run items above.
        /// </summary>
        [MenuItem("Caffeine/Build/2D/Run", true)]
        private static bool LaunchValidation() => IsLaunchAvailable();

        [MenuItem("Caffeine/Build/VR/Run", true)]
        private static bool LaunchVRValidation() => !RuntimeInformation.IsOSPlatform(OSPlatform.OSX) && IsLaunchAvailable();

        /// <summary>
        /// Checks the loaded node and work path before calling GetNodePaths, so no dialog appears
        /// while Unity is only validating the menu.
        /// </summary>
        private static bool IsLaunchAvailable()
        {
            Node loadedNode = CourseHelper.Instance.GetLoadedNode();
            if (loadedNode == null) return false;
            Node courseNode = Utilities.Nodes.GetLoadedCourseNodeFrom(loadedNode);
            if (courseNode == null || string.IsNullOrEmpty(CourseHelper.Instance.GetWorkPathForNode(courseNode))) return false;

            (_, string bundlePath, string nodePath) = GetNodePaths();

            // Both the bundle and the node-data file must already exist, so Run is only enabled
            // after an earlier export has produced them.
            return !string.IsNullOrEmpty(bundlePath) && File.Exists(bundlePath) && File.Exists(nodePath);
        }

        [MenuItem("Caffeine/Build/VR/Build And Run")]
        public static async void BuildLaunchVRLocal()
        {
            await BuildAndLaunch(true);
        }

        [MenuItem("Caffeine/Build/2D/Build And Run")]
        public static async void BuildLaunchLocal()
        {
            await BuildAndLaunch(false);
        }

        private static async Task BuildAndLaunch(bool isVR)
        {
            _building = true;
            
            // Indefinite progress takes no fraction, and -1 means the entry has no parent. The
            // returned id overwrites the placeholder value of _buildID.
            _buildID = Progress.Start("Build & Run", "Active build in progress, please wait...", Progress.Options.Indefinite, -1);
            // UpdateProgress keeps reporting on every editor tick while _building is true. Once
            // the build clears the flag, it unsubscribes itself on the next tick.
            EditorApplication.update += UpdateProgress;

            await BuildLocalForNode();

            // The flag is cleared and the progress entry removed before launching, so any dialog
            // shown by LaunchLocal appears without a progress bar running.
            _building = false;
            Progress.Remove(_buildID);
            LaunchLocal(isVR);
        }

        private static void UpdateProgress()
        {
            if (_building)
            {
                // NaN is passed as the progress value because the entry is indefinite. Only the
                // description is refreshed.
                Progress.Report(_buildID, float.NaN, "Active build in progress, please wait...");
            }
            else
            {
                EditorApplication.update -= UpdateProgress;
            }
        }

        private static (Node currentNode, string bundlePath, string nodePath) GetNodePaths()
        {
            Node loadedNode = CourseHelper.Instance.GetLoadedNode();

            // Each failed check shows a dialog and returns three nulls. Callers test only
            // currentNode, or the path strings, for null.
            if (loadedNode == null)
            {
                EditorUtility.DisplayDialog("Error", "Please open a valid BriraDor scene.", "Ok");
                return (null, null, null);
            }

            Node currentNode = Utilities.Nodes.GetLoadedCourseNodeFrom(loadedNode);

            if (currentNode == null)
            {
                EditorUtility.DisplayDialog("Error", "Please open a previously published BriraDor scene.", "Ok");
                return (null, null, null);
            }

            string workPath = CourseHelper.Instance.GetWorkPathForNode(currentNode);

            if (string.IsNullOrEmpty(workPath))
            {
                EditorUtility.DisplayDialog("Error",
                    "Please reimport your BriraDor scene before trying again.", "Ok");
                return (null, null, null);
            }

            // Characters that are invalid in file names on the current OS are dropped. For
            // example, a node named "A/B" becomes "AB". BuildLocalForNode repeats this exact
            // filter, so the two paths agree.
            string safeID = new string(currentNode.Name.Where(c => !Path.GetInvalidFileNameChars().Contains(c)).ToArray());
            // The bundle name joins the cleaned name with the lower-cased build target, e.g.
            // "AB_standalonewindows64.bundle" on Windows or "AB_standaloneosx.bundle" on macOS.
            string expFileName = RuntimeInformation.IsOSPlatform(OSPlatform.OSX)
                ? $"{safeID}_{BuildTarget.StandaloneOSX.ToString().ToLower()}.bundle"
                : $"{safeID}_{BuildTarget.StandaloneWindows64.ToString().ToLower()}.bundle";
            // The node-data file is keyed by node Id rather than name, e.g. "<Id>.node_data~".
            string nodeFileName = $"{currentNode.Id}.node_data~";

            string bundlePathForNode = Path.Combine(workPath, expFileName);
            string nodePathForNode = Path.Combine(workPath, nodeFileName);

            return (currentNode, bundlePathForNode, nodePathForNode);
        }


        private static void LaunchProcessForVR(bool isVR)
        {
            // Exceptions thrown while starting the process are swallowed. Problems are reported
            // only through the validation dialogs inside the two platform launchers.
            try
            {
                if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
                {
                    LaunchProcessMac(isVR);
                }
                else
                {
                    LaunchProcessWindows(isVR);
                }
            }
            catch
            {
                // ignored
            }
        }

        private static void LaunchProcessMac(bool isVR)
        {
            // Only the non-VR branch does anything; with isVR true this method returns without
            // launching.
            if (!isVR)
            {
                string baseApp = "";

                // This is the executable's path inside an app bundle. A custom route must point at
                // the bundle root, and the check below appends this suffix to confirm the
                // executable is present.
                string executablePath = "/Contents/MacOS/BriraDor";

                if (BuildAndRunSettings.Instance.UseCustomBuildRoute)
                {
                    string buildRoute = BuildAndRunSettings.Instance.CustomBuildRoute;
                    if (string.IsNullOrEmpty(buildRoute))
                    {
                        EditorUtility.DisplayDialog("Error",
                            "Please set a valid project path in Project Settings -> Build & Run Settings.", "Ok");
                        return;
                    }

                    // A relative setting is resolved against the process's current directory.
                    string fullPath = Path.GetFullPath(buildRoute);

                    if (string.IsNullOrEmpty(fullPath))
                    {
                        EditorUtility.DisplayDialog("Error",
                            "Please set a valid project path to an BriraDor.exe in Project Settings -> Build & Run Settings.", "Ok");
                        return;
                    }

                    if (!File.Exists(fullPath + executablePath))
                    {
                        EditorUtility.DisplayDialog("Error",
                            "Please set a valid project path to an BriraDor.exe in Project Settings -> Build & Run Settings.", "Ok");
                        return;
                    }

                    baseApp = fullPath;
                }
                else
                {
                    string nonVrSteamPath = BuildAndRunSettings.Instance.NonVRApplicationPath;
                    if (string.IsNullOrEmpty(nonVrSteamPath))
                    {
                        EditorUtility.DisplayDialog("Error",
                            "Please set a valid project path in Project Settings -> Build & Run Settings.", "Ok");
                        return;
                    }

                    string fullPath = Path.GetFullPath(nonVrSteamPath);

                    if (string.IsNullOrEmpty(fullPath) || !File.Exists(fullPath))
                    {
                        EditorUtility.DisplayDialog("Error",
                            "Please set a valid project path to an BriraDor.exe in Project Settings -> Build & Run Settings.", "Ok");
                        return;
                    }

                    // The configured path points at the inner executable, so stripping
                    // "/Contents/MacOS/BriraDor" leaves the .app root that open -a expects.
                    baseApp = fullPath.Replace(executablePath, "");
                }

                if (string.IsNullOrEmpty(baseApp))
                {
                    EditorUtility.DisplayDialog("Error",
                        "Please set a valid project path in Project Settings -> Build & Run Settings.", "Ok");
                    return;
                }

                // The bundle path is quoted so paths containing spaces stay a single argument to
                // open -a.
                string processArgs = $"-a \"{baseApp}\"";

                using Process process = new Process();
                // Output redirection requires UseShellExecute false. The open tool hands the app
                // to the system and returns, so nothing here waits on it.
                process.StartInfo = new ProcessStartInfo("/usr/bin/open", processArgs)
                {
                    UseShellExecute       = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError  = true,
                    CreateNoWindow         = true
                };
                // Disposing the Process at the end of scope releases only the handle; the launched
                // app keeps running.
                process.Start();
            }
        }

        private static void LaunchProcessWindows(bool isVR)
        {
            string baseApp = "";

            if (isVR)
            {
                // VR launches use the launch string held by BundleTesting and pass it to explorer
                // in the same way as a path.
                baseApp = BundleTesting.SteamVRLaunchString;
            }
            else
            {
                if (BuildAndRunSettings.Instance.UseCustomBuildRoute)
                {
                    string buildRoute = BuildAndRunSettings.Instance.CustomBuildRoute;
                    if (string.IsNullOrEmpty(buildRoute))
                    {
                        EditorUtility.DisplayDialog("Error",
                            "Please set a valid project path in Project Settings -> Build & Run Settings.", "Ok");
                        return;
                    }

                    string fullPath = Path.GetFullPath(buildRoute);

                    // The route must resolve to an existing file whose name ends in ".exe",
                    // compared case-insensitively, so "Viewer.EXE" is accepted.
                    if (string.IsNullOrEmpty(fullPath) ||
                        !fullPath.ToLower().EndsWith(".exe") || !File.Exists(fullPath))
                    {
                        EditorUtility.DisplayDialog("Error",
                            "Please set a valid project path to an BriraDor.exe in Project Settings -> Build & Run Settings.", "Ok");
                        return;
                    }

                    baseApp = fullPath;
                }
                else
                {
                    string nonVrSteamPath = BuildAndRunSettings.Instance.NonVRApplicationPath;
                    if (string.IsNullOrEmpty(nonVrSteamPath))
                    {
                        EditorUtility.DisplayDialog("Error",
                            "Please set a valid project path in Project Settings -> Build & Run Settings.", "Ok");
                        return;
                    }

                    string fullPath = Path.GetFullPath(nonVrSteamPath);

                    if (string.IsNullOrEmpty(fullPath) ||
                        !fullPath.ToLower().EndsWith(".exe") || !File.Exists(fullPath))
                    {
                        EditorUtility.DisplayDialog("Error",
                            "Please set a valid project path to an BriraDor.exe in Project Settings -> Build & Run Settings.", "Ok");
                        return;
                    }

                    baseApp = fullPath;
                }
            }

            if (string.IsNullOrEmpty(baseApp))
            {
                EditorUtility.DisplayDialog("Error",
                    "Please set a valid project path in Project Settings -> Build & Run Settings.", "Ok");
                return;
            }

            // explorer is started with the chosen executable path or VR launch string as its
            // argument.
            Process.Start("explorer", baseApp);
        }

        /// <summary>
        /// Automatically triggers Platform Exports for valid preview open node's
        /// </summary>
        private static async Task BuildLocalForNode()
        {
            (Node currentNode, string _, string _) = GetNodePaths();

            if (currentNode != null)
            {
                // The Export asset is created in memory only, initialised from the node, and its
                // archive step is awaited before the build looks for the package it writes.
                Export exportAsset = ScriptableObject.CreateInstance<Export>();

                exportAsset.Init(ref currentNode);

                await exportAsset.ArchiveForExport();

                string safeID = new string(currentNode.Name.Where(c => !Path.GetInvalidFileNameChars().Contains(c)).ToArray());
                             
                // The package is expected at <project>/<work path>/.temp/<safe name>.unitypackage.
                // If the work path is absolute, Path.Combine drops the project root and uses it as
                // given.
                string bundlePath = Path.Combine(_myProjectPath, CourseHelper.Instance.GetWorkPathForNode(currentNode), ".temp", safeID + ".unitypackage");

                // When no package exists, no build runs, and BuildAndLaunch still proceeds to
                // LaunchLocal with whatever files are already present.
                if(File.Exists(bundlePath))
                {
                    // The token is never cancelled, so the standalone build runs to completion.
                    // The completion callback does nothing, and the source is disposed after the
                    // await.
                    CancellationTokenSource cts = new ();

                    await BuildProcessor.BuildTargetStandalone(bundlePath, currentNode, () => { }, cts.Token);

                    cts.Dispose();

                    cts = null;
                }
            }
        }

        #region Assets
        
        private static bool CopyBundleAndNodeForExternalLaunch(string originalBundlePath, string originalNodePath, bool useVR)
        {
            // On Windows the target is a fixed folder under the user's AppData\LocalLow; on macOS
            // it is the matching Application Support folder.
            string buildFilesPath = RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? CheckForMacBuildPath() : Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile), "AppData", "LocalLow", "Bratator", "BriraDor", "Build");

            if (string.IsNullOrEmpty(buildFilesPath)) return false;

            // CreateDirectory builds any missing parent folders and does nothing if the folder
            // already exists.
            DirectoryInfo directoryInfo = Directory.CreateDirectory(buildFilesPath);

            try
            {
                // Any IO exception during the copy becomes false, which LaunchLocal reports with
                // its copy error dialog.
                return CopyFilesForLaunch(originalBundlePath, originalNodePath, buildFilesPath);
            }
            catch
            {
                return false;
            }

        }

        private static bool CopyFilesForLaunch(string bundlePath, string nodePath, string buildDirPath)
        {
            DirectoryInfo info = new DirectoryInfo(buildDirPath);

            if (info.Parent == null || !info.Parent.Exists) return false;

            // Fixed destination names let the viewer find the current course's files no matter
            // which node produced them. Each launch overwrites the previous pair.
            CopyFile(bundlePath, Path.Combine(buildDirPath, "bundle.bundle"));
            CopyFile(nodePath, Path.Combine(buildDirPath, "node.node_data~"));

            // The extra assembly is copied only when the setting is on and Unity has already
            // compiled it into Library/ScriptAssemblies. Either way, the copy counts as
            // successful.
            if (!BuilderSettings.Instance.EnableCaffeinePlus) return true;

            string caffeinePlusFilePath = Path.GetFullPath(Path.Combine(Application.dataPath, "..", "Library", "ScriptAssemblies", "CaffeinePlus.dll"));
            if(File.Exists(caffeinePlusFilePath))
            {
                CopyFile(caffeinePlusFilePath, Path.Combine(buildDirPath, "CaffeinePlus.dll"));
            }

            return true;
        }

        private static void CopyFile(string sourcePath, string destinationPath)
        {
            // The destination is deleted first because File.Copy without overwrite throws when the
            // target exists. If the source is missing, the old destination is still removed and
            // nothing replaces it.
            if (File.Exists(destinationPath)) File.Delete(destinationPath);

            if (File.Exists(sourcePath)) File.Copy(sourcePath, destinationPath);
        }

        /// <summary>
        /// This is the project root derived from the Assets folder path, e.g. "/proj/Assets"
        /// becomes "/proj". It is used as the base for the work path when locating the exported
        /// package.
        /// </summary>
        private static string _myProjectPath = Application.dataPath.Replace("/Assets", "").Replace("\\Assets", "");
        
        private static string CheckForMacBuildPath() => Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile), "Library", "Application Support", "Bratator", "BriraDor", "Build");

        /// <summary>
        /// This flag is written by BuildAndLaunch and read by UpdateProgress on the editor's update
        /// loop to decide when the callback removes itself.
        /// </summary>
        private static bool _building = false;
        /// <summary>
        /// This holds the id of the active progress entry; Progress.Start replaces the initial
        /// value before it is ever reported or removed.
        /// </summary>
        private static int _buildID = 5;
        #endregion
    }
}
