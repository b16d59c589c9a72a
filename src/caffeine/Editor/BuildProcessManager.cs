/*
 * Manages the external Unity processes and files behind per-platform builder projects. A process
 * is tracked by its PID in Temporary/PID.txt under a project path. WritePIDToPath records the PID,
 * and RemovePreviousBuildAttemptForPath reads it back, ends that process, then wipes the project's
 * generated folders and compiled CaffeinePlus files. ExecuteBuild and ExecuteStandaloneBuild run a
 * build through a BuildTask subclass. CopyBuildForNode then copies the bundle and CaffeinePlus.dll
 * into the node's work folder, and RemovePreviousStandaloneBuilds deletes those same two files;
 * the delete must come first because the copies never overwrite.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Caffeine.Editor.Management;
using Caffeine.Editor.Management.Processes;
using UnityEditor;
using UnityEngine;

namespace Caffeine.Editor
{
    public static class BuildProcessManager
    {
        /// <summary>
        /// Project root of the running editor: Application.dataPath ends in the Assets folder, so
        /// "C:/Proj/Assets" becomes "C:/Proj". Every occurrence of "/Assets" or "\Assets" is
        /// removed, not only the last one.
        /// </summary>
        private static string _applicationPath = Application.dataPath.Replace("/Assets", "").Replace("\\Assets", "");
        
        /// <summary>
        /// Returns the PID that WritePIDToPath recorded for a project, or null when the path is
        /// empty, the file is missing or its text is not an integer.
        /// </summary>
        private static int? GetExistingProcessPIDForPath(string path)
        {
            return string.IsNullOrEmpty(path) ? null : GetPIDIntFromFile(Path.Combine(path, "Temporary", "PID.txt"));
        }

        private static int? GetPIDIntFromFile(string filePath)
        {
            if (!File.Exists(filePath))
                return null;

            // Trimming lets a trailing newline parse; text such as "abc", or an empty file, yields
            // null.
            string pidString = File.ReadAllText(filePath).Trim();

            if (int.TryParse(pidString, out int pid))
            {
                return pid;
            }

            return null;
        }

        /// <summary>
        /// Stores pid as plain text in filePath/Temporary/PID.txt, creating the Temporary folder if
        /// needed and replacing any earlier PID. The create and open managers also call this
        /// method, so every manager reads this same file. An empty path is ignored; write failures
        /// are logged to the console and rethrown.
        /// </summary>
        public static void WritePIDToPath(int pid, string filePath)
        {
            if (string.IsNullOrEmpty(filePath)) return;

            string PIDFilePath = Path.Combine(filePath, "Temporary");
            Directory.CreateDirectory(PIDFilePath);
            PIDFilePath = Path.Combine(PIDFilePath, "PID.txt");

            try
            {
                File.WriteAllText(PIDFilePath, pid.ToString());
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex);
                throw;
            }
        }

        /// <summary>
        /// The PID must be read before the Temporary folder, which holds PID.txt, is wiped below;
        /// otherwise the old process could no longer be found. Temp, Assets and Temporary are then
        /// emptied, and the compiled CaffeinePlus.dll and .pdb are deleted from
        /// Library/ScriptAssemblies.
        /// </summary>
        public static void RemovePreviousBuildAttemptForPath(string projectPath)
        {
            if (string.IsNullOrEmpty(projectPath)) return;

            int? existingPID = GetExistingProcessPIDForPath(projectPath);

            if (existingPID != null)
            {
                TryCloseProcessByPID(existingPID);
            }

            string tempFolderPath = Path.Combine(projectPath, "Temp");
            FileAndDirectoryUtilities.RemoveAllFilesAndDirectoriesInPath(tempFolderPath);

            string assetFolderPath = Path.Combine(projectPath, "Assets");
            FileAndDirectoryUtilities.RemoveAllFilesAndDirectoriesInPath(assetFolderPath);

            string temporaryFolderPath = Path.Combine(projectPath, "Temporary");
            FileAndDirectoryUtilities.RemoveAllFilesAndDirectoriesInPath(temporaryFolderPath);

            string caffeineDLLPath = Path.Combine(projectPath, "Library", "ScriptAssemblies", "CaffeinePlus.dll");
            string caffeinePDBPath = Path.Combine(projectPath, "Library", "ScriptAssemblies", "CaffeinePlus.pdb");
            FileAndDirectoryUtilities.DeleteFileAtPath(caffeineDLLPath);
            FileAndDirectoryUtilities.DeleteFileAtPath(caffeinePDBPath);
        }

        /// <summary>
        /// Asks a windowed process to close and kills it if it is still running after 5000 ms; a
        /// process without a main window is killed at once. A null PID, an exited process and any
        /// exception, for example when no process has that PID, all end quietly.
        /// </summary>
        public static void TryCloseProcessByPID(int? pid)
        {
            if (pid == null) return;

            try
            {
                Process process = Process.GetProcessById((int)pid);
                if (process.HasExited) return;

                if (process.MainWindowHandle != IntPtr.Zero)
                {
                    process.CloseMainWindow();
                    if (!process.WaitForExit(5000))
                    {
                        process.Kill();
                    }
                }
                else
                {
                    process.Kill();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The node's name, with invalid file name characters removed and lowercased, forms the
        /// bundle name, so node and its Name must be non-null; a null seed makes the first Replace
        /// throw. A missing source bundle ends the method without copying, and copy errors are
        /// swallowed.
        /// </summary>
        public static void CopyBuildForNode(BuilderProjectManager.Platforms platform, Runtime.Core.Models.Node node)
        {
            char[] invalidCharacters = Path.GetInvalidFileNameChars();

            string[] invalidCharStrings = Array.ConvertAll(invalidCharacters, c => c.ToString());

            // Example: where '/' is an invalid character, "Intro/Scene" becomes "introscene".
            string sanitizedName = invalidCharStrings.Aggregate(node?.Name, (current, stringCharacter) => current.Replace(stringCharacter, "")).ToLower();

            // Stays at this value when platform matches no case below; its text then goes into the
            // target name.
            BuildTarget target = (BuildTarget)(-2);
            string sourcePath = "";
            string pdbSourcePath = "";
            // Each platform maps to its builder project's Assets/Builds folder, the
            // CaffeinePlus.dll in its Temporary folder, and a build target. Standalone picks macOS
            // or Windows 64-bit from the OS the editor runs on.
            switch (platform)
            {
                case BuilderProjectManager.Platforms.Win:
                    sourcePath = Path.Combine(BuilderProjectManager.WinBuildProjectPath, "Assets", "Builds");
                    pdbSourcePath = Path.GetFullPath(Path.Combine(BuilderProjectManager.WinBuildProjectPath, "Temporary", "CaffeinePlus.dll"));
                    target = BuildTarget.StandaloneWindows64;
                    break;
                case BuilderProjectManager.Platforms.Mac:
                    sourcePath = Path.Combine(BuilderProjectManager.MacBuildProjectPath, "Assets", "Builds");
                    pdbSourcePath = Path.GetFullPath(Path.Combine(BuilderProjectManager.MacBuildProjectPath, "Temporary", "CaffeinePlus.dll"));
                    target = BuildTarget.StandaloneOSX;
                    break;
                case BuilderProjectManager.Platforms.Android:
                    sourcePath = Path.Combine(BuilderProjectManager.AndroidBuildProjectPath, "Assets", "Builds");
                    pdbSourcePath = Path.GetFullPath(Path.Combine(BuilderProjectManager.AndroidBuildProjectPath, "Temporary", "CaffeinePlus.dll"));
                    target = BuildTarget.Android;
                    break;
                case BuilderProjectManager.Platforms.iOS:
                    sourcePath = Path.Combine(BuilderProjectManager.IosBuildProjectPath, "Assets", "Builds");
                    pdbSourcePath = Path.GetFullPath(Path.Combine(BuilderProjectManager.IosBuildProjectPath, "Temporary", "CaffeinePlus.dll"));
                    target = BuildTarget.iOS;
                    break;
                case BuilderProjectManager.Platforms.VisionOS:
                    sourcePath = Path.Combine(BuilderProjectManager.VisionOSBuildProjectPath, "Assets", "Builds");
                    pdbSourcePath = Path.GetFullPath(Path.Combine(BuilderProjectManager.VisionOSBuildProjectPath, "Temporary", "CaffeinePlus.dll"));
                    target = BuildTarget.VisionOS;
                    break;
                case BuilderProjectManager.Platforms.Standalone:
                    sourcePath = Path.Combine(BuilderProjectManager.StandaloneBuildProjectPath, "Assets", "Builds");
                    pdbSourcePath = Path.GetFullPath(Path.Combine(BuilderProjectManager.StandaloneBuildProjectPath, "Temporary", "CaffeinePlus.dll"));
                    target = RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? BuildTarget.StandaloneOSX : BuildTarget.StandaloneWindows64;
                    break;
            }

            // Only the top level of Assets/Builds is searched; if the folder is absent, sourcePath
            // stays the folder path.
            DirectoryInfo directoryInfo = new(sourcePath);

            if (directoryInfo.Exists)
            {
                foreach(FileInfo fileInfo in directoryInfo.GetFiles())
                {
                    if (string.IsNullOrEmpty(fileInfo.FullName.ToLower()))
                    {
                        continue;
                    }

                    // A file is taken if its lowercased full path starts with the sanitized name
                    // or ends with ".bundle"; the first such file in enumeration order wins.
                    if (!fileInfo.FullName.ToLower().StartsWith(sanitizedName) && !fileInfo.FullName.ToLower().EndsWith(".bundle"))
                    {
                        continue;
                    }

                    sourcePath = fileInfo.FullName;
                    break;
                }
            }

            // Example: "introscene" on Android gives "introscene_android.bundle"; on Win it gives
            // "introscene_standalonewindows64.bundle".
            string targetName = sanitizedName + "_" + target.ToString().ToLower() + ".bundle";

            // When no file matched, sourcePath is still the Builds folder, and File.Exists is
            // false for a directory, so nothing is copied.
            if (!File.Exists(sourcePath) || string.IsNullOrEmpty(targetName)) return;

            string destinationPath = Path.Combine(_applicationPath, CourseHelper.Instance.GetWorkPathForNode(node), targetName);

            try
            {
                // File.Copy without overwrite throws if the destination exists and the catch
                // ignores that, so an older bundle stays unless RemovePreviousStandaloneBuilds ran
                // first.
                File.Copy(sourcePath, destinationPath);
            }
            catch
            {
            }

            if (File.Exists(pdbSourcePath))
            {
                string pdbDestinationPath = Path.Combine(_applicationPath, CourseHelper.Instance.GetWorkPathForNode(node), "CaffeinePlus.dll");

                try
                {
                    File.Copy(pdbSourcePath, pdbDestinationPath);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Builds the same sanitized name and target suffix as CopyBuildForNode, so the two methods
        /// must stay in step or the deletes will miss. Missing files are skipped; delete errors
        /// propagate.
        /// </summary>
        public static void RemovePreviousStandaloneBuilds(BuilderProjectManager.Platforms platform, Runtime.Core.Models.Node node)
        {
            char[] invalidCharacters = Path.GetInvalidFileNameChars();

            string[] invalidCharStrings = Array.ConvertAll(invalidCharacters, c => c.ToString());

            string sanitizedName = invalidCharStrings.Aggregate(node?.Name, (current, stringCharacter) => current.Replace(stringCharacter, "")).ToLower();

            BuildTarget target = (BuildTarget)(-2);
            switch (platform)
            {
                case BuilderProjectManager.Platforms.Win:
                    target = BuildTarget.StandaloneWindows64;
                    break;
                case BuilderProjectManager.Platforms.Mac:
                    target = BuildTarget.StandaloneOSX;
                    break;
                case BuilderProjectManager.Platforms.Android:
                    target = BuildTarget.Android;
                    break;
                case BuilderProjectManager.Platforms.iOS:
                    target = BuildTarget.iOS;
                    break;
                case BuilderProjectManager.Platforms.VisionOS:
                    target = BuildTarget.VisionOS;
                    break;
                case BuilderProjectManager.Platforms.Standalone:
                    target = RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? BuildTarget.StandaloneOSX : BuildTarget.StandaloneWindows64;
                    break;
            }

            string targetName = sanitizedName + "_" + target.ToString().ToLower() + ".bundle";
            string destinationPath = Path.Combine(_applicationPath, CourseHelper.Instance.GetWorkPathForNode(node), targetName);
            string pdbDestinationPath = Path.Combine(_applicationPath, CourseHelper.Instance.GetWorkPathForNode(node), "CaffeinePlus.dll");

            if (File.Exists(destinationPath))
            {
                File.Delete(destinationPath);
            }

            if (File.Exists(pdbDestinationPath))
            {
                File.Delete(pdbDestinationPath);
            }
        }

        /// <summary>
        /// Targets without a case return false without building; the standalone flow goes through
        /// ExecuteStandaloneBuild instead. Cancellation, whether before the start or thrown from
        /// Build, returns false, while other exceptions reach the caller. The finally block
        /// disposes the task in every outcome and tolerates it still being null.
        /// </summary>
        public static async Task<bool> ExecuteBuild(string unityLaunchPath, string launchCode, string projectPath, BuildTarget platform, CancellationToken token)
        {
            BuildTask task = null;

            try
            {
                token.ThrowIfCancellationRequested();

                switch (platform)
                {
                    case BuildTarget.Android:
                    task = new AndroidProcess();
                        break;
                    case BuildTarget.iOS:
                    task = new IOSProcess();
                        break;
                    case BuildTarget.StandaloneWindows64:
                    task = new WinProcess();
                        break;
                    case BuildTarget.StandaloneOSX:
                    task = new MacProcess();
                        break;
                    case BuildTarget.VisionOS:
                    task = new VisionOSProcess();
                        break;
                    default:
                        return false;
                }

                return await task.Build(unityLaunchPath, launchCode, projectPath, token);
            }
            catch (OperationCanceledException)
            {
                return false;
            }
            finally
            {
                task?.Dispose();
            }
        }

        /// <summary>
        /// A cancelled token returns false, as in ExecuteBuild, and other exceptions propagate to
        /// the caller.
        /// </summary>
        public static async Task<bool> ExecuteStandaloneBuild(string unityLaunchPath, string launchCode, string projectPath, CancellationToken token)
        {
            try
            {
                token.ThrowIfCancellationRequested();
                StandaloneProcess standaloneTask = new();
                return await standaloneTask.Build(unityLaunchPath, launchCode, projectPath, token);
            }
            catch (OperationCanceledException)
            {
                return false;
            }
        }
    }
}
