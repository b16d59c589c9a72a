/*
 * Keeps a set of per-platform child Unity projects under a Builders folder beside the open
 * project, and creates, validates, measures and deletes them from the editor. Init runs first: it
 * resolves ProjectRoot from the Assets path and marks the project as parent through Meta.json. It
 * then either starts the asynchronous check or closes an editor that has opened a child project.
 * The startup check and the per-platform enable path both wrap their work in
 * SetBuilderCreationState(true) and SetBuilderCreationState(false), which raise the creation
 * events and drive an indefinite progress bar through a SessionState flag and a stored progress
 * id. A missing or outdated project is wiped, given a child Meta.json and recreated by launching
 * this editor in batch mode, after which the package is linked into each project's Packages
 * folder. Validity rests on folder layout, Meta.json and a matching editor version, while build
 * module support is read from the editor installation's playback engine folders.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Caffeine.Editor.Management;
using Caffeine.Scriptables.Cache;
using UnityEditor;
using UnityEditorInternal;
using UnityEngine;

namespace Caffeine.Editor
{
    /// <summary>
    /// All state is static and shared by every caller. ProjectRoot, the cached size and the events
    /// live for the editor domain, while the initialization flag and the progress id are kept in
    /// SessionState so they survive script reloads within one editor session.
    /// </summary>
    public static class BuilderProjectManager
    {
        /// <summary>
        /// Member names double as builder folder names: CheckCaffeineSymlinks builds each path with
        /// platform.ToString(). Renaming a member would make that method look in a different folder
        /// from the ones the path properties and CreateProjectForPlatform use.
        /// </summary>
        public enum Platforms
        {
            Win,
            Mac,
            iOS,
            Android,
            Standalone,
            VisionOS
        };

        /// <summary>
        /// Bit flags returned by the Is*BuildProjectAvailable methods. Each problem ORs in its own
        /// bit, so a project with an invalid path and a missing module reports 1 | 4 = 5. Available
        /// shares the value 0 with None and means that no check failed.
        /// </summary>
        [Flags]
        public enum BuildAvailabilityReason
        {
            None = 0,
            Available = None,
            InvalidUnityProjectPath = 1 << 0,
            CaffeinePackageNotInstalled = 1 << 1,
            MissingBuildModule = 1 << 2
        }

        private const string ProjectCheckIDKey = "ProgressID";
        /// <summary>
        /// Fragments that IsBuildModuleSupportedFor joins onto the editor install folder. The
        /// Windows one is joined onto the folder above the executable's own folder. The two Mac
        /// ones are joined onto the folder that holds the application bundle, and the second covers
        /// a layout where the engines sit inside a bundle one level lower.
        /// </summary>
        private const string WindowsEnginePath = "Editor/Data/PlaybackEngines";
        private const string MacEnginePath = "PlaybackEngines";
        private const string MacAltEnginePath = "Unity.app/Contents/PlaybackEngines";

        /// <summary>
        /// Empty until Init resolves it to the folder holding Assets. Every path property combines
        /// from it, so before then they come out relative (BuildersRoot is just "Builders"), and
        /// IsParentProject and CheckForAndCreateMetadata bail out on the empty value.
        /// </summary>
        public static string ProjectRoot = ""; // will be {UnityProjectRoot}/
        /// <summary>
        /// Size in gigabytes of everything under BuildersRoot. It is cached here and refreshed
        /// after each startup check and each removal, rather than recomputed whenever it is read.
        /// </summary>
        public static double BuildersSizeOnDisk = 0.0f;
        /// <summary>
        /// Raised with true when SetBuilderCreationState starts a creation or check, and with false
        /// when it ends; BuilderCreationFinished follows directly after the false call.
        /// </summary>
        public static event Action<bool> BuilderCreationInProgress;
        public static event Action BuilderCreationFinished;
        /// <summary>
        /// Raised only from CheckForAndEnableBuildSupportFor, and only when that call ends with a
        /// true result.
        /// </summary>
        public static event Action BuilderPlatformInstalled;
        /// <summary>
        /// Raised with false when StartInitializationProgress opens the progress bar, and with true
        /// when EndInitializationProgress removes it.
        /// </summary>
        public static event Action<bool> InitializationFinished;
        // Title and message shown in the progress report while the
        // project is running the initialization check
        private static string _reportTitle = "Initializing Caffeine";
        private static string _reportMessage = "Getting things ready, please wait...";

        /// <summary>
        /// Reads and parses Meta.json on every access instead of caching the answer, so it reflects
        /// the file as it is at that moment.
        /// </summary>
        public static bool IsParent => IsParentProject();
        /// <summary>
        /// All builder paths hang off ProjectRoot/Builders, with one folder per platform named the
        /// same as the Platforms members.
        /// </summary>
        public static string BuildersRoot => Path.Combine(ProjectRoot, "Builders");

        public static string WinBuildProjectPath => Path.Combine(ProjectRoot, "Builders", "Win");
        public static string MacBuildProjectPath => Path.Combine(ProjectRoot, "Builders", "Mac");
        public static string IosBuildProjectPath => Path.Combine(ProjectRoot, "Builders", "iOS");
        public static string AndroidBuildProjectPath => Path.Combine(ProjectRoot, "Builders", "Android");
        public static string StandaloneBuildProjectPath => Path.Combine(ProjectRoot, "Builders", "Standalone");
        public static string VisionOSBuildProjectPath => Path.Combine(ProjectRoot, "Builders", "VisionOS");

        /// <summary>
        /// Backed by the BuilderInitialization session flag. StartInitializationProgress sets it,
        /// and EndInitializationProgress or Init's catch clears it. Both removal methods refuse to
        /// run while it is set.
        /// </summary>
        public static bool IsInitializing => SessionState.GetBool("BuilderInitialization", false);

        /// <summary>
        /// Order matters here: IsParent reads Meta.json under ProjectRoot, so the root must be
        /// resolved and the file created before the parent test decides between running the check
        /// and exiting.
        /// </summary>
        public static void Init()
        {
            // Builder projects are created by editor processes started with -batchmode. Those
            // processes return here and never run the parent checks or the exit dialog.
            if (Application.isBatchMode)
                return;

            try
            {
                // Prevent the initialization from running while it is already going through it
                if (SessionState.GetBool("BuilderInitialization", false))
                {
                    return;
                }

                // Application.dataPath is the Assets folder, so its parent is the project root. If
                // that lookup fails, ProjectRoot keeps its previous value.
                DirectoryInfo info = new DirectoryInfo(Application.dataPath);

                if (info.Parent != null && info.Exists && info.Parent.Exists)
                {
                    ProjectRoot = info.Parent.FullName;
                }

                // Runs before the IsParent test so that a project opened for the first time gets a
                // Meta.json marking it as parent and passes the test below.
                CheckForAndCreateMetadata();

                // Builder projects carry a Meta.json with IsParent false, written by
                // CreateMetaForBuilderPath, so opening one interactively lands in the else branch.
                // The same happens when ProjectRoot is still empty or Meta.json could not be
                // written.
                if (IsParent)
                {
                    // Update the status of creation finished on completion of the check below
                    SetBuilderCreationState(true);
                    // CheckBuilderProjects is async void, so Init returns as soon as the check
                    // reaches its first await. The check later queues
                    // SetBuilderCreationState(false) itself, pairing with the true call just
                    // before this line.
                    CheckBuilderProjects();
                }
                else
                {
                    EditorUtility.DisplayDialog("Error",
                        "Builder projects are for build automation. Running or editing the projects could result in a failure to create builds. Closing this application.",
                        "Ok");

                    // Exit code 1 closes this editor right after the dialog is dismissed.
                    EditorApplication.Exit(1);
                }
            }
            catch (Exception e)
            {
                // Clears the session flag so that a later Init is not stopped by the guard at the
                // top. A progress bar that was already started is then removed by
                // UpdateProgressCheck once it sees the flag cleared.
                Debug.Log("Exception In BuilderProjectManager: " + e.Message);
                SessionState.SetBool("BuilderInitialization", false);
            }
        }

        /// <summary>
        /// Writes Meta.json with IsParent true at the project root, but only when no such file
        /// exists. An existing file, including a child's IsParent false, is never overwritten.
        /// Write failures are swallowed, which leaves IsParentProject returning false.
        /// </summary>
        private static void CheckForAndCreateMetadata()
        {
            if (string.IsNullOrEmpty(ProjectRoot))
                return;

            string fileName = "Meta.json";
            string targetNewDataFilePath = Path.Combine(ProjectRoot, fileName);

            if (File.Exists(targetNewDataFilePath))
                return;

            Metadata data = new Metadata() { IsParent = true };

            try
            {
                string jsonData = JsonUtility.ToJson(data);
                File.WriteAllText(targetNewDataFilePath, jsonData);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns false when ProjectRoot is empty or Meta.json is missing; otherwise the IsParent
        /// field of the parsed file decides.
        /// </summary>
        public static bool IsParentProject()
        {
            if (string.IsNullOrEmpty(ProjectRoot))
                return false;

            string path = Path.Combine(ProjectRoot, "Meta.json");

            if (File.Exists(path))
            {
                string data = File.ReadAllText(path);
                Metadata metadata = JsonUtility.FromJson<Metadata>(data);

                return metadata.IsParent;

            }

            return false;
        }

        /// <summary>
        /// This check is used to run a check in cases where the user 
        /// backs up the Builders folder for reasons like need more space.
        /// In that case we will consider it as a Builder Backup using this 
        /// check but not run initialization as we would in Directory.Exists 
        /// check done prior to calling this method
        /// </summary>
        /// <returns></returns>
        private static bool IsBuilderBackupCheck()
        {
            DirectoryInfo info = new DirectoryInfo(Application.dataPath);

            if (info.Parent != null && info.Exists && info.Parent.Exists)
            {
                bool lookingForBuilderFolder = true;

                foreach (var dir in info.Parent.GetDirectories())
                {
                    if (dir.Name == "Builders")
                    {
                        lookingForBuilderFolder = false;
                        break;
                    }
                }

                // The flag starts true and flips to false on the first exact, case-sensitive match
                // of Builders among the root's direct subfolders, so true means that no such
                // folder was found.
                return lookingForBuilderFolder;
            }

            // Also false when the Assets folder or its parent cannot be resolved, which is the
            // same answer as when a Builders folder exists.
            return false;
        }

        /// <summary>
        /// Guarded by IsParent so a child project never validates or creates builders. Because the
        /// method is async void, no caller can observe an exception escaping it; the catch logs
        /// instead, and the finally block still closes the creation state.
        /// </summary>
        public static async void CheckBuilderProjects()
        {
            if (!IsParent)
                return;

            //Validate Project Folders
            try
            {
                // ConfigureAwait(true) resumes on the editor's main thread, where the symlink
                // check that follows and the editor APIs in the finally block are called. The
                // symlink check runs even when no project needed creating.
                await CheckProjectValidity().ConfigureAwait(true);

                // Check symlinks at start
                CheckCaffeineSymlinks();
            }
            catch (Exception e)
            {
                Debug.Log("Exception Encountered in Builder Project Validation: " + e.Message);
            }
            finally
            {
                // Runs whether or not validation threw, so the cached size and the end of the
                // creation state always follow a check.
                BuildersSizeOnDisk = GetBuilderProjectsTotalSizeInGB();

                // Deferred through delayCall so the end runs on a later editor tick. It is queued
                // after the StartInitializationProgress call that Init queued, and the end needs
                // that call to have stored a progress id.
                EditorApplication.delayCall += () => { SetBuilderCreationState(false); };
            }
        }

        /// <summary>
        /// Does nothing while IsInitializing is set, so a second call during a running check leaves
        /// the existing bar and flag alone.
        /// </summary>
        private static void StartInitializationProgress()
        {
            if (IsInitializing) return;

            try
            {
                // Set the checking flag back to true to allow for the update loop to run from fresh state.
                SessionState.SetBool("BuilderInitialization", true);

                InitializationFinished?.Invoke(false);

                // An indefinite bar has no percentage. Its id is stored under ProgressID so that
                // EndInitializationProgress and UpdateProgressCheck can remove it, and the
                // per-tick check is hooked in only when a non-negative id came back.
                int progressID = Progress.Start(_reportTitle, _reportMessage, Progress.Options.Indefinite);
                if (progressID >= 0)
                {
                    SessionState.SetInt("ProgressID", progressID);
                    EditorApplication.update += UpdateProgressCheck;
                }
            }
            catch (Exception e)
            {
                Debug.Log("Exception In Starting Progress: " + e.Message);
                SessionState.SetBool("BuilderInitialization", false);
            }
        }

        /// <summary>
        /// Acts only when a progress id is stored. It then removes the bar, clears the flag, raises
        /// InitializationFinished(true) and unhooks the per-tick check; with no stored id, none of
        /// these happen.
        /// </summary>
        private static void EndInitializationProgress()
        {
            int progressID = SessionState.GetInt("ProgressID", -1);
            if (progressID != -1)
            {
                Progress.Remove(progressID);
                SessionState.EraseInt("ProgressID");

                // Project Validation/Initialization  check has finished, so update the flag to false
                SessionState.SetBool("BuilderInitialization", false);

                InitializationFinished?.Invoke(true);

                EditorApplication.update -= UpdateProgressCheck;
            }
        }

        /// <summary>
        /// true queues the progress start for the next editor tick. false queues the progress end
        /// and raises BuilderCreationFinished at once, so listeners see that event before the bar
        /// is removed.
        /// </summary>
        private static void SetBuilderCreationState(bool inProgress)
        {
            BuilderCreationInProgress?.Invoke(inProgress);

            if (inProgress)
            {
                EditorApplication.delayCall += StartInitializationProgress;
            }
            else
            {
                EditorApplication.delayCall += EndInitializationProgress;
                BuilderCreationFinished?.Invoke();
            }
        }

        /// <summary>
        /// Per-tick fallback while hooked; it does nothing while the flag is set. Once the flag is
        /// cleared without going through EndInitializationProgress, as Init's catch does, it
        /// removes the stored bar and unhooks itself. With no stored id it stays hooked.
        /// </summary>
        private static void UpdateProgressCheck()
        {
            if (!IsInitializing)
            {
                int progressID = SessionState.GetInt("ProgressID", -1);
                if (progressID != -1)
                {
                    try
                    {
                        Progress.Remove(progressID);
                        SessionState.EraseInt("ProgressID");
                    }
                    catch (Exception e)
                    {
                        Debug.Log("Exception With Initialization Progress: " + e.Message);
                    }
                    finally
                    {
                        EditorApplication.update -= UpdateProgressCheck;
                    }
                }
            }
        }

        /// <summary>
        /// Works out from BuilderSettings which platforms need a builder. For each enabled one
        /// whose folder fails IsValidUnityProjectPath, it clears the old folder and starts a fresh
        /// project. All creations run concurrently, and the returned task completes when every one
        /// has finished. Because CreateProjectForPlatform swallows its own exceptions, a failed
        /// creation shows up only as a project that is still invalid on the next check.
        /// </summary>
        public static async Task CheckProjectValidity()
        {
            // Standalone is seeded unconditionally, so it is checked whatever the settings say.
            List<Platforms> enabledPlatforms = new List<Platforms>() { Platforms.Standalone };

            BuilderSettings buildSettings = BuilderSettings.Instance;

            (bool, Platforms)[] platformChecks = new (bool, Platforms)[]
            {
                (buildSettings.EnableIOS, Platforms.iOS),
                (buildSettings.EnableWindows, Platforms.Win),
                (buildSettings.EnableMac, Platforms.Mac),
                (buildSettings.EnableAndroid, Platforms.Android),
                (buildSettings.EnableVisionOS, Platforms.VisionOS),
            };

            // Example: with only EnableAndroid and EnableMac set, the list becomes Standalone,
            // Mac, Android. The tuple order only sets the order of additions, because the checks
            // below use Contains.
            foreach ((bool condition, Platforms platform) in platformChecks)
            {
                if (condition)
                {
                    enabledPlatforms.Add(platform);
                }
            }

            List<Task> buildTasks = new List<Task>();

            // Each removal runs synchronously before its creation task starts, so a new project is
            // never created on top of leftover files. The tasks are collected here and awaited
            // together at the end, not one by one.
            if (enabledPlatforms.Contains(Platforms.Win) && !IsValidUnityProjectPath(WinBuildProjectPath))
            {
                RemovePreviousBuildAtPath(WinBuildProjectPath);
                buildTasks.Add(CreateProjectForPlatform(Platforms.Win));
            }

            if (enabledPlatforms.Contains(Platforms.Mac) && !IsValidUnityProjectPath(MacBuildProjectPath))
            {
                RemovePreviousBuildAtPath(MacBuildProjectPath);
                buildTasks.Add(CreateProjectForPlatform(Platforms.Mac));
            }

            if (enabledPlatforms.Contains(Platforms.iOS) && !IsValidUnityProjectPath(IosBuildProjectPath))
            {
                RemovePreviousBuildAtPath(IosBuildProjectPath);
                buildTasks.Add(CreateProjectForPlatform(Platforms.iOS));
            }

            if (enabledPlatforms.Contains(Platforms.Android) && !IsValidUnityProjectPath(AndroidBuildProjectPath))
            {
                RemovePreviousBuildAtPath(AndroidBuildProjectPath);
                buildTasks.Add(CreateProjectForPlatform(Platforms.Android));
            }

            if (enabledPlatforms.Contains(Platforms.Standalone) && !IsValidUnityProjectPath(StandaloneBuildProjectPath))
            {
                RemovePreviousBuildAtPath(StandaloneBuildProjectPath);
                buildTasks.Add(CreateProjectForPlatform(Platforms.Standalone));
            }

            // Only create the VisionOS project if the user is not on a Free license
            // and if the VisionOS platform is enabled in the builder settings
            if (!InternalEditorUtility.HasFreeLicense() && enabledPlatforms.Contains(Platforms.VisionOS) && !IsValidUnityProjectPath(VisionOSBuildProjectPath))
            {
                // Besides being enabled, VisionOS needs a non-free editor license. On a free
                // license its folder is left untouched, whether it is valid or not.
                RemovePreviousBuildAtPath(VisionOSBuildProjectPath);
                buildTasks.Add(CreateProjectForPlatform(Platforms.VisionOS));
            }

            // Wait for all build projects to be created
            await Task.WhenAll(buildTasks);
        }

        /// <summary>
        /// Returns 0 when BuildersRoot does not exist. Example: 5,368,709,120 bytes divided by
        /// 1,073,741,824 (1024 cubed, which still fits in an int) gives 5.0.
        /// </summary>
        public static double GetBuilderProjectsTotalSizeInGB()
        {
            long totalSizeInBytes = 0L;

            DirectoryInfo dirInfo = new DirectoryInfo(BuildersRoot);

            if (!dirInfo.Exists)
            {
                return 0.0d;
            }


            totalSizeInBytes = SumDirectorySize(dirInfo);

            // Convert bytes to gigabytes
            return (double)totalSizeInBytes / (1024 * 1024 * 1024);
        }

        /// <summary>
        /// Recurses depth-first and skips symbolic directories. This keeps content reached through
        /// the package links from being counted inside each builder and prevents a loop through a
        /// link. Entries that are neither a file nor a non-link directory add nothing.
        /// </summary>
        private static long SumDirectorySize(DirectoryInfo dir)
        {
            long size = 0;

            // Sum the files of this directory and recurse into subdirectories that are not symbolic links.
            IEnumerable<FileSystemInfo> entries = dir.EnumerateFileSystemInfos("*", SearchOption.TopDirectoryOnly);
            foreach (FileSystemInfo entry in entries)
            {
                switch (entry)
                {
                    case FileInfo file when file.Exists:
                        size += file.Length;
                        break;
                    case DirectoryInfo subDir when !FileAndDirectoryUtilities.IsSymbolic(subDir.FullName):
                        size += SumDirectorySize(subDir);
                        break;
                }
            }

            return size;
        }

        /// <summary>
        /// Clears a builder folder before it is recreated. A failed removal only shows a dialog;
        /// the callers still go on to create the project at that path.
        /// </summary>
        private static void RemovePreviousBuildAtPath(string buildPath)
        {
            if (Directory.Exists(buildPath))
            {
                bool success = FileAndDirectoryUtilities.RemoveAllFilesAndDirectoriesInPath(buildPath);

                if (!success)
                {
                    EditorUtility.DisplayDialog("Error", "Unable to remove Builder at path: " + buildPath + ". Please try deleting manually and/or restarting your system", "Ok");
                }
            }
        }

        /// <summary>
        /// Refuses, with a dialog and false, while initialization runs or BuildProcessor reports
        /// builds in progress. Otherwise it clears everything under BuildersRoot and returns true
        /// once the removal has been attempted.
        /// </summary>
        public static bool RemoveBuilderProjects()
        {
            if (IsInitializing || BuildProcessor.ProcessingBuilds())
            {
                EditorUtility.DisplayDialog("Error", "Unable to remove builder projects. Builder process may be under operation.", "Ok");
                return false;
            }
            else
            {

                if (Directory.Exists(BuildersRoot))
                {
                    FileAndDirectoryUtilities.RemoveAllFilesAndDirectoriesInPath(BuildersRoot);
                }

                // Refreshed after the removal so the cached figure drops, reaching 0 when nothing
                // is left under BuildersRoot.
                BuildersSizeOnDisk = GetBuilderProjectsTotalSizeInGB();

                return true;
            }
        }

        /// <summary>
        /// Uses the same guard as RemoveBuilderProjects, then deletes only the chosen platform's
        /// folder. A platform whose folder is absent still returns true, and the size cache is
        /// refreshed either way.
        /// </summary>
        public static bool RemoveBuilderProjectFor(Platforms platform)
        {
            if (IsInitializing || BuildProcessor.ProcessingBuilds())
            {
                EditorUtility.DisplayDialog("Error", "Unable to remove builder projects. Builder process may be under operation.", "Ok");
                return false;
            }
            

            switch (platform)
            {
                case Platforms.Win:
                    {
                        if (Directory.Exists(WinBuildProjectPath))
                        {
                            FileAndDirectoryUtilities.RemoveDirectoryAtPath(WinBuildProjectPath);
                        }
                        break;
                    }

                case Platforms.Mac:
                    {
                        if (Directory.Exists(MacBuildProjectPath))
                        {
                            FileAndDirectoryUtilities.RemoveDirectoryAtPath(MacBuildProjectPath);
                        }
                        break;
                    }

                case Platforms.Android:
                    {
                        if (Directory.Exists(AndroidBuildProjectPath))
                        {
                            FileAndDirectoryUtilities.RemoveDirectoryAtPath(AndroidBuildProjectPath);
                        }
                        break;
                    }
                case Platforms.iOS:
                    {
                        if (Directory.Exists(IosBuildProjectPath))
                        {
                            FileAndDirectoryUtilities.RemoveDirectoryAtPath(IosBuildProjectPath);
                        }
                        break;
                    }
                case Platforms.Standalone:
                    {
                        if (Directory.Exists(StandaloneBuildProjectPath))
                        {
                            FileAndDirectoryUtilities.RemoveDirectoryAtPath(StandaloneBuildProjectPath);
                        }
                        break;
                    }
                case Platforms.VisionOS:
                    {
                        if (Directory.Exists(VisionOSBuildProjectPath))
                        {
                            FileAndDirectoryUtilities.RemoveDirectoryAtPath(VisionOSBuildProjectPath);
                        }
                        break;
                    }
            }

            BuildersSizeOnDisk = GetBuilderProjectsTotalSizeInGB();

            return true;
        }

        /// <summary>
        /// Enables one platform on demand inside the creation state, so listeners and the progress
        /// bar behave as they do during the startup check. Returns false when the editor lacks the
        /// platform's build module, when a recreated project still fails validation, or when
        /// anything throws. A project that is already valid returns true without being touched or
        /// relinked.
        /// </summary>
        public static async Task<bool> CheckForAndEnableBuildSupportFor(Platforms platform)
        {
            SetBuilderCreationState(true);

            bool result = true;

            try
            {
                switch (platform)
                {
                    case Platforms.Win:
                    {
                        BuildAvailabilityReason windowsProblems = IsWindowsBuildProjectAvailable();

                        // If the build module is missing the platform cannot be enabled
                        bool onlyModuleMissing = (windowsProblems & BuildAvailabilityReason.MissingBuildModule) != 0;

                        // onlyModuleMissing is true whenever bit 4 is set, whatever else is set.
                        // Flags 3 (invalid path and package missing) go on to creation, while
                        // flags 5 (invalid path and module missing) give false at once.
                        if (!onlyModuleMissing)
                        {
                            // Check if the Builder project missing is the issue, if so create the project
                            if (!IsValidUnityProjectPath(WinBuildProjectPath))
                            {
                                RemovePreviousBuildAtPath(WinBuildProjectPath);

                                await CreateProjectForPlatform(Platforms.Win);
                                // The result comes from re-validating the folder, because
                                // CreateProjectForPlatform hides its own failures.
                                result = IsValidUnityProjectPath(WinBuildProjectPath);

                                // Links the package into the new project. This goes over every
                                // enabled platform, not only Windows.
                                CheckCaffeineSymlinks();
                            }
                        }
                        else
                        {
                            result = false;
                        }

                        break;
                    }

                    case Platforms.Android:
                    {
                        BuildAvailabilityReason androidProblems = IsAndroidBuildProjectAvailable();
                        bool onlyModuleMissing = (androidProblems & BuildAvailabilityReason.MissingBuildModule) != 0;

                        if (!onlyModuleMissing)
                        {
                            // Check if the Builder project missing is the issue, if so create the project
                            if (!IsValidUnityProjectPath(AndroidBuildProjectPath))
                            {
                                RemovePreviousBuildAtPath(AndroidBuildProjectPath);

                                await CreateProjectForPlatform(Platforms.Android);
                                // As in the Windows branch, the call succeeds only if the Android
                                // folder passes IsValidUnityProjectPath after creation.
                                result = IsValidUnityProjectPath(AndroidBuildProjectPath);

                                CheckCaffeineSymlinks();
                            }
                        }
                        else
                        {
                            result = false;
                        }

                        break;
                    }

                    case Platforms.Mac:
                    {
                        BuildAvailabilityReason macProblems = IsMacBuildProjectAvailable();
                        bool onlyModuleMissing = (macProblems & BuildAvailabilityReason.MissingBuildModule) != 0;

                        if (!onlyModuleMissing)
                        {
                            // Check if the Builder project missing is the issue, if so create the project
                            if (!IsValidUnityProjectPath(MacBuildProjectPath))
                            {
                                RemovePreviousBuildAtPath(MacBuildProjectPath);

                                await CreateProjectForPlatform(Platforms.Mac);
                                result = IsValidUnityProjectPath(MacBuildProjectPath);

                                CheckCaffeineSymlinks();
                            }
                        }
                        else
                        {
                            result = false;
                        }

                        break;
                    }

                    case Platforms.iOS:
                    {
                        BuildAvailabilityReason iosProblems = IsIOSBuildProjectAvailable();
                        bool onlyModuleMissing = (iosProblems & BuildAvailabilityReason.MissingBuildModule) != 0;

                        if (!onlyModuleMissing)
                        {
                            // Check if the Builder project missing is the issue, if so create the project
                            if (!IsValidUnityProjectPath(IosBuildProjectPath))
                            {
                                RemovePreviousBuildAtPath(IosBuildProjectPath);

                                await CreateProjectForPlatform(Platforms.iOS);
                                result = IsValidUnityProjectPath(IosBuildProjectPath);

                                CheckCaffeineSymlinks();
                            }
                        }
                        else
                        {
                            result = false;
                        }

                        break;
                    }

                    case Platforms.VisionOS:
                    {
                        // This branch creates the VisionOS project on any license, while
                        // CheckCaffeineSymlinks, called after creation, adds VisionOS to its list
                        // only on a non-free license.
                        BuildAvailabilityReason visionOSProblems = IsVisionOSBuildProjectAvailable();
                        bool onlyModuleMissing = (visionOSProblems & BuildAvailabilityReason.MissingBuildModule) != 0;

                        if (!onlyModuleMissing)
                        {
                            // Check if the Builder project missing is the issue, if so create the project
                            if (!IsValidUnityProjectPath(VisionOSBuildProjectPath))
                            {
                                RemovePreviousBuildAtPath(VisionOSBuildProjectPath);

                                await CreateProjectForPlatform(Platforms.VisionOS);
                                result = IsValidUnityProjectPath(VisionOSBuildProjectPath);

                                CheckCaffeineSymlinks();
                            }
                        }
                        else
                        {
                            result = false;
                        }

                        break;
                    }

                    case Platforms.Standalone:
                    {
                        // IsStandaloneBuildProjectAvailable checks the host's desktop module
                        // through IsBuildModuleSupportedFor: the Mac module on macOS and the
                        // Windows module elsewhere.
                        BuildAvailabilityReason standaloneProblems = IsStandaloneBuildProjectAvailable();
                        bool onlyModuleMissing = (standaloneProblems & BuildAvailabilityReason.MissingBuildModule) != 0;

                        if (!onlyModuleMissing)
                        {
                            // Check if the Builder project missing is the issue, if so create the project
                            if (!IsValidUnityProjectPath(StandaloneBuildProjectPath))
                            {
                                RemovePreviousBuildAtPath(StandaloneBuildProjectPath);

                                await CreateProjectForPlatform(Platforms.Standalone);
                                result = IsValidUnityProjectPath(StandaloneBuildProjectPath);

                                CheckCaffeineSymlinks();
                            }
                        }
                        else
                        {
                            result = false;
                        }

                        break;
                    }
                }
            }
            catch (Exception e)
            {
                // Catches exceptions from the availability checks, the folder removal and the
                // symlink step, and forces the result to false.
                Debug.Log($"Exception encountered while enabling build support for {platform}: {e.Message}");
                result = false;
            }
            finally
            {
                // Always ends the creation state started at the top, even after a failure, so the
                // progress bar and in-progress listeners are released.
                SetBuilderCreationState(false);

                if (result)
                {
                    // Raised only on success, after SetBuilderCreationState(false) on the line
                    // above has already raised BuilderCreationFinished.
                    BuilderPlatformInstalled?.Invoke();
                }
            }

            return result;
        }

        /// <summary>
        /// Links the package folder into each enabled builder's Packages/caffeine when
        /// PackageManager reports the package missing there, and returns early when no package path
        /// is known. The enabled list mirrors CheckProjectValidity: Standalone always, and VisionOS
        /// only on a non-free license.
        /// </summary>
        public static void CheckCaffeineSymlinks()
        {
            string basePackagePath = PackageManager.GetCaffeinePackagePath();

            if (string.IsNullOrEmpty(basePackagePath))
                return;

            List<Platforms> enabledPlatforms = new List<Platforms>() { Platforms.Standalone };
            BuilderSettings settings = BuilderSettings.Instance;

            if (settings.EnableAndroid)
            {
                enabledPlatforms.Add(Platforms.Android);
            }
            if (settings.EnableIOS)
            {
                enabledPlatforms.Add(Platforms.iOS);
            }
            if (settings.EnableMac)
            {
                enabledPlatforms.Add(Platforms.Mac);
            }
            if (settings.EnableWindows)
            {
                enabledPlatforms.Add(Platforms.Win);
            }
            if (!InternalEditorUtility.HasFreeLicense() && settings.EnableVisionOS)
            {
                enabledPlatforms.Add(Platforms.VisionOS);
            }

            // Repair symbolic links in the case the main package is updated
            // This is to ensure symbolic links target the correct version
            bool requestForce = SessionState.GetBool("ReLinkPackage", false);

            // ReLinkPackage is a one-shot session request. When it is set, the Packages folder of
            // every builder is deleted before the filter below runs, and the flag is cleared so
            // that the next call links only what is missing.
            if (requestForce)
            {
                RemovePackageSymLinksFromBuilders();

                SessionState.SetBool("ReLinkPackage", false);
            }


            // Filter platforms where the caffeine package is not already installed
            // with symbolic links from builder to core package
            // Get the paths for all projects that need symlink creation
            List<string> projectsToCreateLinks = enabledPlatforms
                .Where(platform => !PackageManager.IsCaffeinePackageInstalledForPlatform(platform)) // Filter not installed
                .Select(platform => Path.Combine(ProjectRoot, "Builders", platform.ToString()))        // Construct project path
                .Select(projectPath => Path.Combine(projectPath, "Packages", "caffeine"))             // Construct package path
                .ToList();

            // If no projects need symlink creation, return early
            if (projectsToCreateLinks.Count <= 0)
            {
                // Nothing to link: every enabled platform already reports the package as
                // installed.
                return;
            }
            
            // Example: with Android enabled and its package missing, the list holds
            // ProjectRoot/Builders/Android/Packages/caffeine, with the folder name taken from
            // Platforms.Android.ToString(). All collected targets go to SymlinkUtility in one
            // call.
            SymlinkUtility.CreateSymlinks(basePackagePath, projectsToCreateLinks);
        }

        /// <summary>
        /// Goes over all six platforms regardless of BuilderSettings. An exception for one platform
        /// is logged and the loop moves on, so a single failure does not stop the rest.
        /// </summary>
        public static void RemovePackageSymLinksFromBuilders()
        {
            List<Platforms> platforms = new List<Platforms>()
            {
                Platforms.Win,
                Platforms.Mac,
                Platforms.Android,
                Platforms.iOS,
                Platforms.Standalone,
                Platforms.VisionOS
            };

            foreach (Platforms platform in platforms)
            {
                try
                {
                    RemovePackageSymLinksForPlatform(platform);
                }
                catch (Exception e)
                {
                    Debug.Log("Unable to remove symbolic package: " + e.Message);
                }
            }
        }

        /// <summary>
        /// Deletes the whole Packages folder of the chosen builder, not only the package link
        /// inside it, and does nothing when that folder is absent. Because IsValidUnityProjectPath
        /// requires a Packages folder, a builder treated here counts as invalid until that folder
        /// exists again.
        /// </summary>
        public static void RemovePackageSymLinksForPlatform(Platforms platform)
        {
            switch (platform)
            {
                case Platforms.Win:
                {
                    string winPackagesFolder = Path.Combine(ProjectRoot, "Builders", "Win", "Packages");

                    DirectoryInfo dirInfo = new DirectoryInfo(winPackagesFolder);

                    if (dirInfo.Exists)
                    {
                        FileAndDirectoryUtilities.RemoveDirectoryAtPath(winPackagesFolder);
                    }
                    break;
                }

                case Platforms.Mac:
                {
                    string macPackagesFolder = Path.Combine(ProjectRoot, "Builders", "Mac", "Packages");

                    DirectoryInfo dirInfo = new DirectoryInfo(macPackagesFolder);

                    if (dirInfo.Exists)
                    {
                        FileAndDirectoryUtilities.RemoveDirectoryAtPath(macPackagesFolder);
                    }
                    break;
                }

                case Platforms.Android:
                {
                    string androidPackagesFolder = Path.Combine(ProjectRoot, "Builders", "Android", "Packages");

                    DirectoryInfo dirInfo = new DirectoryInfo(androidPackagesFolder);

                    if (dirInfo.Exists)
                    {
                        FileAndDirectoryUtilities.RemoveDirectoryAtPath(androidPackagesFolder);
                    }
                    break;
                }
                case Platforms.iOS:
                {
                    string iosPackagesFolder = Path.Combine(ProjectRoot, "Builders", "iOS", "Packages");
                    DirectoryInfo dirInfo = new DirectoryInfo(iosPackagesFolder);

                    if (dirInfo.Exists)
                    {
                        FileAndDirectoryUtilities.RemoveDirectoryAtPath(iosPackagesFolder);
                    }
                    break;
                }
                case Platforms.Standalone:
                {
                    string standalonePackagesFolder = Path.Combine(ProjectRoot, "Builders", "Standalone", "Packages");
                    DirectoryInfo dirInfo = new DirectoryInfo(standalonePackagesFolder);

                    if (dirInfo.Exists)
                    {
                        FileAndDirectoryUtilities.RemoveDirectoryAtPath(standalonePackagesFolder);
                    }
                    break;
                }
                case Platforms.VisionOS:
                {
                    string visionOSPackagesFolder = Path.Combine(ProjectRoot, "Builders", "VisionOS", "Packages");

                    DirectoryInfo dirInfo = new DirectoryInfo(visionOSPackagesFolder);

                    if (dirInfo.Exists)
                    {
                        FileAndDirectoryUtilities.RemoveDirectoryAtPath(visionOSPackagesFolder);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Reports every problem at once rather than the first one found: each of the three checks
        /// adds its own bit. None therefore means the folder is a valid project, the package is
        /// installed for Windows, and the editor has the Windows module.
        /// </summary>
        public static BuildAvailabilityReason IsWindowsBuildProjectAvailable()
        {
            BuildAvailabilityReason problems = BuildAvailabilityReason.None;

            if (!IsValidUnityProjectPath(WinBuildProjectPath))
            {
                problems |= BuildAvailabilityReason.InvalidUnityProjectPath;
            }

            if (!PackageManager.IsCaffeinePackageInstalledForPlatform(Platforms.Win))
            {
                problems |= BuildAvailabilityReason.CaffeinePackageNotInstalled;
            }

            if(!IsBuildModuleSupportedFor(Platforms.Win))
            {
                problems |= BuildAvailabilityReason.MissingBuildModule;
            }

            return problems;
        }

        /// <summary>
        /// Same three checks for the Android builder. For example, a valid project with the package
        /// missing but the module present yields CaffeinePackageNotInstalled, value 2.
        /// </summary>
        public static BuildAvailabilityReason IsAndroidBuildProjectAvailable()
        {
            BuildAvailabilityReason problems = BuildAvailabilityReason.None;

            if (!IsValidUnityProjectPath(AndroidBuildProjectPath))
            {
                problems |= BuildAvailabilityReason.InvalidUnityProjectPath;
            }

            if (!PackageManager.IsCaffeinePackageInstalledForPlatform(Platforms.Android))
            {
                problems |= BuildAvailabilityReason.CaffeinePackageNotInstalled;
            }

            if(!IsBuildModuleSupportedFor(Platforms.Android))
            {
                problems |= BuildAvailabilityReason.MissingBuildModule;
            }

            return problems;
        }

        /// <summary>
        /// Same three checks for the iOS builder. Of these bits, only MissingBuildModule makes
        /// CheckForAndEnableBuildSupportFor give up before trying creation.
        /// </summary>
        public static BuildAvailabilityReason IsIOSBuildProjectAvailable()
        {
            BuildAvailabilityReason problems = BuildAvailabilityReason.None;

            if (!IsValidUnityProjectPath(IosBuildProjectPath))
            {
                problems |= BuildAvailabilityReason.InvalidUnityProjectPath;
            }

            if (!PackageManager.IsCaffeinePackageInstalledForPlatform(Platforms.iOS))
            {
                problems |= BuildAvailabilityReason.CaffeinePackageNotInstalled;
            }

            if(!IsBuildModuleSupportedFor(Platforms.iOS))
            {
                problems |= BuildAvailabilityReason.MissingBuildModule;
            }

            return problems;

        }

        /// <summary>
        /// Same three checks for the Mac builder, with the module looked up by the keyword mac in
        /// the engine folders.
        /// </summary>
        public static BuildAvailabilityReason IsMacBuildProjectAvailable()
        {
            BuildAvailabilityReason problems = BuildAvailabilityReason.None;

            if (!IsValidUnityProjectPath(MacBuildProjectPath))
            {
                problems |= BuildAvailabilityReason.InvalidUnityProjectPath;
            }

            if (!PackageManager.IsCaffeinePackageInstalledForPlatform(Platforms.Mac))
            {
                problems |= BuildAvailabilityReason.CaffeinePackageNotInstalled;
            }

            if(!IsBuildModuleSupportedFor(Platforms.Mac))
            {
                problems |= BuildAvailabilityReason.MissingBuildModule;
            }

            return problems;
        }

        /// <summary>
        /// Same three checks for the Standalone builder. Its module check follows the host, so the
        /// same folder can report different flags on macOS and on other systems.
        /// </summary>
        public static BuildAvailabilityReason IsStandaloneBuildProjectAvailable()
        {
            BuildAvailabilityReason problems = BuildAvailabilityReason.None;

            if (!IsValidUnityProjectPath(StandaloneBuildProjectPath))
            {
                problems |= BuildAvailabilityReason.InvalidUnityProjectPath;
            }

            if (!PackageManager.IsCaffeinePackageInstalledForPlatform(Platforms.Standalone))
            {
                problems |= BuildAvailabilityReason.CaffeinePackageNotInstalled;
            }

            if(!IsBuildModuleSupportedFor(Platforms.Standalone))
            {
                problems |= BuildAvailabilityReason.MissingBuildModule;
            }

            return problems;
        }

        /// <summary>
        /// Same three checks for the VisionOS builder, with the module looked up by the keyword
        /// vision. The license test is left to CheckProjectValidity and CheckCaffeineSymlinks.
        /// </summary>
        public static BuildAvailabilityReason IsVisionOSBuildProjectAvailable()
        {
            BuildAvailabilityReason problems = BuildAvailabilityReason.None;

            if (!IsValidUnityProjectPath(VisionOSBuildProjectPath))
            {
                problems |= BuildAvailabilityReason.InvalidUnityProjectPath;
            }

            if (!PackageManager.IsCaffeinePackageInstalledForPlatform(Platforms.VisionOS))
            {
                problems |= BuildAvailabilityReason.CaffeinePackageNotInstalled;
            }

            if (!IsBuildModuleSupportedFor(Platforms.VisionOS))
            {
                problems |= BuildAvailabilityReason.MissingBuildModule;
            }

            return problems;
        }

        /// <summary>
        /// A folder counts as a builder only if Assets, Library, ProjectSettings and Packages all
        /// exist and it holds a Meta.json. A ProjectVersion.txt naming a different editor version
        /// fails the folder before its layout is considered, so CheckProjectValidity recreates
        /// enabled builders after the editor version changes. A missing file or an empty version
        /// skips that test.
        /// </summary>
        private static bool IsValidUnityProjectPath(string pathToCheck)
        {
            bool assetsPath = Directory.Exists(Path.Combine(pathToCheck, "Assets"));
            bool libraryPath = Directory.Exists(Path.Combine(pathToCheck, "Library"));
            bool projectSettingsPath = Directory.Exists(Path.Combine(pathToCheck, "ProjectSettings"));
            bool packagesPath = Directory.Exists(Path.Combine(pathToCheck, "Packages"));

            // Check for the Meta.json 
            string metaFilePath = Path.Combine(pathToCheck, "Meta.json");
            bool metaFileExists = File.Exists(metaFilePath);

            // The project must have been created with the running Unity version
            string projectVersionPath = Path.Combine(pathToCheck, "ProjectSettings", "ProjectVersion.txt");

            if (File.Exists(projectVersionPath))
            {
                string version = ReadEditorVersion(projectVersionPath);

                if (!string.IsNullOrEmpty(version))
                {
                    if (Application.unityVersion != version)
                    {
                        return false;
                    }
                }
            }

            return assetsPath && libraryPath && projectSettingsPath && packagesPath && metaFileExists;
        }

        /// <summary>
        /// Finds the editor install from EditorApplication.applicationPath and looks for the
        /// platform's playback engine folder. On macOS the path is the application bundle; its
        /// parent folder is searched under PlaybackEngines, then under
        /// Unity.app/Contents/PlaybackEngines. Elsewhere the path is the executable, and the folder
        /// two levels up joined with Editor/Data/PlaybackEngines is searched. Returns false when no
        /// install folder can be found.
        /// </summary>
        private static bool IsBuildModuleSupportedFor(Platforms platform)
        {
            string engineParentDirectory = "";

            string engineCheckPath = "";

            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            {
                string engineRoot = EditorApplication.applicationPath;

                DirectoryInfo dirInfo = new DirectoryInfo(engineRoot);

                // The .app bundle is a directory, so Exists holds for it. engineCheckPath stays
                // empty on this branch because each case builds the Mac paths itself.
                if (dirInfo.Parent != null && dirInfo.Exists && dirInfo.Parent.Exists)
                {
                    engineParentDirectory = dirInfo.Parent.FullName;
                }
            }
            else
            {
                string engineFile = EditorApplication.applicationPath;

                DirectoryInfo dirInfo = new DirectoryInfo(engineFile);

                // The executable itself is a file, so only its parent and grandparent are tested
                // for existence here.
                if ((dirInfo.Parent != null) && (dirInfo.Parent.Parent != null) && dirInfo.Parent.Parent.Exists && dirInfo.Parent.Exists)
                {
                    engineParentDirectory = dirInfo.Parent.Parent.FullName;
                    engineCheckPath = Path.Combine(engineParentDirectory, WindowsEnginePath);
                }
            }

            if (string.IsNullOrEmpty(engineParentDirectory))
                return false;

            DirectoryInfo engineDir = new DirectoryInfo(engineParentDirectory);

            if (!engineDir.Exists)
                return false;

            switch (platform)
            {
                case Platforms.Win:
                {
                    if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
                    {
                        string enginePath = Path.Combine(engineParentDirectory, MacEnginePath);
                        string engineAltPath = Path.Combine(engineParentDirectory, MacAltEnginePath);

                        DirectoryInfo engineDirInfo = new DirectoryInfo(enginePath);
                        DirectoryInfo engineAltDirInfo = new DirectoryInfo(engineAltPath);

                        // The first subfolder whose lowercased name contains the keyword decides
                        // the answer, and its modules.asset file must exist. A match without that
                        // file returns false at once, without trying later folders or the
                        // alternate path; the alternate path is searched only when the first
                        // location yields no match at all.
                        if (engineDirInfo.Exists)
                        {
                            foreach (DirectoryInfo dir in engineDirInfo.GetDirectories())
                            {
                                // ToLower makes the match case-insensitive, so WINDOWS, Windows or
                                // windows anywhere in the folder name all qualify.
                                if (dir.Name.ToLower().Contains("windows"))
                                {
                                    string checkModuleFile = Path.Combine(dir.FullName, "modules.asset");
                                    return File.Exists(checkModuleFile);
                                }
                            }
                        }
                        if (engineAltDirInfo.Exists)
                        {
                            foreach (DirectoryInfo dir in engineAltDirInfo.GetDirectories())
                            {
                                if (dir.Name.ToLower().Contains("windows"))
                                {
                                    string checkModuleFile = Path.Combine(dir.FullName, "modules.asset");
                                    return File.Exists(checkModuleFile);
                                }
                            }
                        }
                    }
                    else
                    {
                        DirectoryInfo engineDirInfo = new DirectoryInfo(engineCheckPath);
                        if (engineDirInfo.Exists)
                        {
                            foreach (DirectoryInfo dir in engineDirInfo.GetDirectories())
                            {
                                if (dir.Name.ToLower().Contains("windows"))
                                {
                                    string checkModuleFile = Path.Combine(dir.FullName, "modules.asset");
                                    return File.Exists(checkModuleFile);
                                }
                            }
                        }
                    }
                
                    // Reached when no folder name matched in any searched location, or when none
                    // of those locations exists.
                    return false;
                }

                case Platforms.Mac:
                {
                    if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
                    {
                        string enginePath = Path.Combine(engineParentDirectory, MacEnginePath);
                        string engineAltPath = Path.Combine(engineParentDirectory, MacAltEnginePath);

                        DirectoryInfo engineDirInfo = new DirectoryInfo(enginePath);
                        DirectoryInfo engineAltDirInfo = new DirectoryInfo(engineAltPath);

                        if (engineDirInfo.Exists)
                        {
                            foreach (DirectoryInfo dir in engineDirInfo.GetDirectories())
                            {
                                // Any subfolder with mac anywhere in its lowercased name is taken,
                                // so when several qualify, the order GetDirectories returns
                                // decides which one is tested.
                                if (dir.Name.ToLower().Contains("mac"))
                                {
                                    string checkModuleFile = Path.Combine(dir.FullName, "modules.asset");
                                    return File.Exists(checkModuleFile);
                                }
                            }
                        }
                        if (engineAltDirInfo.Exists)
                        {
                            foreach (DirectoryInfo dir in engineAltDirInfo.GetDirectories())
                            {
                                if (dir.Name.ToLower().Contains("mac"))
                                {
                                    string checkModuleFile = Path.Combine(dir.FullName, "modules.asset");
                                    return File.Exists(checkModuleFile);
                                }
                            }
                        }
                    }
                    else
                    {
                        DirectoryInfo engineDirInfo = new DirectoryInfo(engineCheckPath);
                        if (engineDirInfo.Exists)
                        {
                            foreach (DirectoryInfo dir in engineDirInfo.GetDirectories())
                            {
                                if (dir.Name.ToLower().Contains("mac"))
                                {
                                    string checkModuleFile = Path.Combine(dir.FullName, "modules.asset");
                                    return File.Exists(checkModuleFile);
                                }
                            }
                        }
                    }
                    return false;
                }

                case Platforms.Android:
                {
                    if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
                    {
                        string enginePath = Path.Combine(engineParentDirectory, MacEnginePath);
                        string engineAltPath = Path.Combine(engineParentDirectory, MacAltEnginePath);

                        DirectoryInfo engineDirInfo = new DirectoryInfo(enginePath);
                        DirectoryInfo engineAltDirInfo = new DirectoryInfo(engineAltPath);

                        if (engineDirInfo.Exists)
                        {
                            foreach (DirectoryInfo dir in engineDirInfo.GetDirectories())
                            {
                                if (dir.Name.ToLower().Contains("android"))
                                {
                                    string checkModuleFile = Path.Combine(dir.FullName, "modules.asset");
                                    return File.Exists(checkModuleFile);
                                }
                            }
                        }
                        if (engineAltDirInfo.Exists)
                        {
                            foreach (DirectoryInfo dir in engineAltDirInfo.GetDirectories())
                            {
                                if (dir.Name.ToLower().Contains("android"))
                                {
                                    string checkModuleFile = Path.Combine(dir.FullName, "modules.asset");
                                    return File.Exists(checkModuleFile);
                                }
                            }
                        }
                    }
                    else
                    {
                        DirectoryInfo engineDirInfo = new DirectoryInfo(engineCheckPath);
                        if (engineDirInfo.Exists)
                        {
                            foreach (DirectoryInfo dir in engineDirInfo.GetDirectories())
                            {
                                if (dir.Name.ToLower().Contains("android"))
                                {
                                    string checkModuleFile = Path.Combine(dir.FullName, "modules.asset");
                                    return File.Exists(checkModuleFile);
                                }
                            }
                        }
                    }
                    return false;
                }

                case Platforms.iOS:
                {
                    if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
                    {
                        string enginePath = Path.Combine(engineParentDirectory, MacEnginePath);
                        string engineAltPath = Path.Combine(engineParentDirectory, MacAltEnginePath);

                        DirectoryInfo engineDirInfo = new DirectoryInfo(enginePath);
                        DirectoryInfo engineAltDirInfo = new DirectoryInfo(engineAltPath);

                        if (engineDirInfo.Exists)
                        {
                            foreach (DirectoryInfo dir in engineDirInfo.GetDirectories())
                            {
                                // The keyword ios is matched anywhere in the lowercased name, in
                                // the same way as for the other platforms.
                                if (dir.Name.ToLower().Contains("ios"))
                                {
                                    string checkModuleFile = Path.Combine(dir.FullName, "modules.asset");
                                    return File.Exists(checkModuleFile);
                                }
                            }
                        }
                        if (engineAltDirInfo.Exists)
                        {
                            foreach (DirectoryInfo dir in engineAltDirInfo.GetDirectories())
                            {
                                if (dir.Name.ToLower().Contains("ios"))
                                {
                                    string checkModuleFile = Path.Combine(dir.FullName, "modules.asset");
                                    return File.Exists(checkModuleFile);
                                }
                            }
                        }
                    }
                    else
                    {
                        DirectoryInfo engineDirInfo = new DirectoryInfo(engineCheckPath);
                        if (engineDirInfo.Exists)
                        {
                            foreach (DirectoryInfo dir in engineDirInfo.GetDirectories())
                            {
                                if (dir.Name.ToLower().Contains("ios"))
                                {
                                    string checkModuleFile = Path.Combine(dir.FullName, "modules.asset");
                                    return File.Exists(checkModuleFile);
                                }
                            }
                        }
                    }

                    return false;
                }
                case Platforms.Standalone:
                {
                    if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
                    {
                        string enginePath = Path.Combine(engineParentDirectory, MacEnginePath);
                        string engineAltPath = Path.Combine(engineParentDirectory, MacAltEnginePath);

                        DirectoryInfo engineDirInfo = new DirectoryInfo(enginePath);
                        DirectoryInfo engineAltDirInfo = new DirectoryInfo(engineAltPath);

                        if (engineDirInfo.Exists)
                        {
                            foreach (DirectoryInfo dir in engineDirInfo.GetDirectories())
                            {
                                // Standalone is checked against the host's own desktop module: mac
                                // on macOS here, and windows in the branch below. This matches the
                                // target GetBuildTargetForProjectPath picks for a Standalone
                                // folder.
                                if (dir.Name.ToLower().Contains("mac"))
                                {
                                    string checkModuleFile = Path.Combine(dir.FullName, "modules.asset");
                                    return File.Exists(checkModuleFile);
                                }
                            }
                        }
                        if (engineAltDirInfo.Exists)
                        {
                            foreach (DirectoryInfo dir in engineAltDirInfo.GetDirectories())
                            {
                                if (dir.Name.ToLower().Contains("mac"))
                                {
                                    string checkModuleFile = Path.Combine(dir.FullName, "modules.asset");
                                    return File.Exists(checkModuleFile);
                                }
                            }
                        }
                    }
                    else
                    {
                        DirectoryInfo engineDirInfo = new DirectoryInfo(engineCheckPath);
                        if (engineDirInfo.Exists)
                        {
                            foreach (DirectoryInfo dir in engineDirInfo.GetDirectories())
                            {
                                // On hosts other than macOS, the Standalone builder needs the
                                // Windows module.
                                if (dir.Name.ToLower().Contains("windows"))
                                {
                                    string checkModuleFile = Path.Combine(dir.FullName, "modules.asset");
                                    return File.Exists(checkModuleFile);
                                }
                            }
                        }
                    }

                    return false;
                }

                case Platforms.VisionOS:
                {
                    if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
                    {
                        // Use for checking if module is installed, uses [https://docs.unity3d.com/6000.1/Documentation/Manual/BuildInstructions.html]    
                        string enginePath = Path.Combine(engineParentDirectory, MacEnginePath);
                        string engineAltPath = Path.Combine(engineParentDirectory, MacAltEnginePath);

                        DirectoryInfo engineDirInfo = new DirectoryInfo(enginePath);
                        DirectoryInfo engineAltDirInfo = new DirectoryInfo(engineAltPath);

                        if (engineDirInfo.Exists)
                        {
                            foreach (DirectoryInfo dir in engineDirInfo.GetDirectories())
                            {
                                // VisionOS is searched by the keyword vision on both the macOS
                                // branch and the other branch.
                                if (dir.Name.ToLower().Contains("vision"))
                                {
                                    string checkModuleFile = Path.Combine(dir.FullName, "modules.asset");
                                    return File.Exists(checkModuleFile);
                                }
                            }
                        }
                        if (engineAltDirInfo.Exists)
                        {
                            foreach (DirectoryInfo dir in engineAltDirInfo.GetDirectories())
                            {
                                if (dir.Name.ToLower().Contains("vision"))
                                {
                                    string checkModuleFile = Path.Combine(dir.FullName, "modules.asset");
                                    return File.Exists(checkModuleFile);
                                }
                            }
                        }
                    }
                    else
                    {
                        DirectoryInfo engineDirInfo = new DirectoryInfo(engineCheckPath);
                        if (engineDirInfo.Exists)
                        {
                            foreach (DirectoryInfo dir in engineDirInfo.GetDirectories())
                            {
                                if (dir.Name.ToLower().Contains("vision"))
                                {
                                    string checkModuleFile = Path.Combine(dir.FullName, "modules.asset");
                                    return File.Exists(checkModuleFile);
                                }
                            }
                        }
                    }

                    return false;
                }
            }
            // Reached only for a value outside the named Platforms members, for example one cast
            // from an integer.
            return false;
        }

        /// <summary>
        /// Returns the text after the first line starting with m_EditorVersion:, trimmed, so
        /// "m_EditorVersion:   abc  " gives "abc". Returns an empty string when no such line
        /// exists, which IsValidUnityProjectPath treats as no version to compare. Keeping the colon
        /// in the prefix stops a longer key that merely starts with the same letters from being
        /// taken.
        /// </summary>
        private static string ReadEditorVersion(string filePath)
        {
            string editorVersion = "";

            string[] lines = File.ReadAllLines(filePath);

            for (int i = 0; i < lines.Length; i++)
            {
                if (lines[i].StartsWith("m_EditorVersion:"))
                {
                    editorVersion = lines[i].Substring("m_EditorVersion:".Length).Trim();
                    break;
                }
            }

            return editorVersion;
        }

        /// <summary>
        /// Launches this editor in batch mode on an existing builder, runs the named static method
        /// there, and waits for OpenProcessManager to finish. Only Win, Mac, Android and iOS are
        /// handled. Other platforms, an empty method name, or a folder that maps to NoTarget return
        /// without launching anything.
        /// </summary>
        private static async Task OpenProjectForPlatformWithMethodExecution(Platforms platform, string openMethod)
        {
            if (string.IsNullOrEmpty(openMethod)) return;

            switch (platform)
            {
                case Platforms.Win:
                {
                    string winProjectPath = Path.Combine(ProjectRoot, "Builders", "Win");
                    BuildTarget winTarget = GetBuildTargetForProjectPath(winProjectPath);

                    if (winTarget == BuildTarget.NoTarget) return;
                    // The BuildTarget value is written by its enum name, here StandaloneWindows64
                    // after -buildTarget. Quoting the project path and the method name keeps each
                    // one a single argument even when it contains spaces.
                    string winOpenCode = "-batchmode -projectPath \"" + winProjectPath + "\" -buildTarget " + winTarget + " -executeMethod \"" + openMethod + "\"";
                    string editorPath = EditorPath();

                    await OpenProcessManager.OpenForVRCheckBuilderProject(editorPath, winOpenCode, winProjectPath);
                    break;
                }

                case Platforms.Mac:
                {
                    string macProjectPath = Path.Combine(ProjectRoot, "Builders", "Mac");
                    BuildTarget macTarget = GetBuildTargetForProjectPath(macProjectPath);

                    if (macTarget == BuildTarget.NoTarget) return;
                    // Same argument layout as the Windows case; the Mac folder maps to
                    // StandaloneOSX.
                    string macOpenCode = "-batchmode -projectPath \"" + macProjectPath + "\" -buildTarget " + macTarget + " -executeMethod \"" + openMethod + "\"";
                    string editorPath = EditorPath();

                    await OpenProcessManager.OpenForVRCheckBuilderProject(editorPath, macOpenCode, macProjectPath);
                    break;
                }

                case Platforms.Android:
                {
                    string androidProjectPath = Path.Combine(ProjectRoot, "Builders", "Android");
                    BuildTarget androidTarget = GetBuildTargetForProjectPath(androidProjectPath);

                    if (androidTarget == BuildTarget.NoTarget) return;
                    string androidOpenCode = "-batchmode -projectPath \"" + androidProjectPath + "\" -buildTarget " + androidTarget + " -executeMethod \"" + openMethod + "\"";
                    string editorPath = EditorPath();

                    await OpenProcessManager.OpenForVRCheckBuilderProject(editorPath, androidOpenCode, androidProjectPath);
                    break;
                }

                case Platforms.iOS:
                {
                    string iosProjectPath = Path.Combine(ProjectRoot, "Builders", "iOS");
                    BuildTarget iosTarget = GetBuildTargetForProjectPath(iosProjectPath);

                    if (iosTarget == BuildTarget.NoTarget) return;
                    string openiOSCode = "-batchmode -projectPath \"" + iosProjectPath + "\" -buildTarget " + iosTarget + " -executeMethod \"" + openMethod + "\"";
                    string editorPath = EditorPath();

                    await OpenProcessManager.OpenForVRCheckBuilderProject(editorPath, openiOSCode, iosProjectPath);
                    break;
                }
            }
        }

        /// <summary>
        /// Creates one builder in three steps. First it makes the Packages folder, which also
        /// creates the platform folder and Builders if they are missing. Then it writes a child
        /// Meta.json, and finally it runs the editor with -createProject on the folder. Any
        /// exception, including a rethrow from CreateMetaForBuilderPath, is swallowed, so the task
        /// completes normally and callers must re-validate the folder to learn the outcome.
        /// </summary>
        private static async Task CreateProjectForPlatform(Platforms platform)
        {
            try
            {
                switch (platform)
                {
                    case Platforms.Win:
                    {
                        string projectPath = Path.Combine(ProjectRoot, "Builders", "Win");
                        Directory.CreateDirectory(Path.Combine(projectPath, "Packages"));

                        string metaPath = Path.Combine(projectPath, "Meta.json");
                        // The child Meta.json marks the project as non-parent; if it is later
                        // opened in the editor, Init shows the error dialog and exits.
                        CreateMetaForBuilderPath(metaPath);

                        await BuildFreshProject(projectPath);
                        break;
                    }

                    case Platforms.Mac:
                    {
                        string projectPath = Path.Combine(ProjectRoot, "Builders", "Mac");
                        Directory.CreateDirectory(Path.Combine(projectPath, "Packages"));

                        string metaPath = Path.Combine(projectPath, "Meta.json");
                        CreateMetaForBuilderPath(metaPath);

                        await BuildFreshProject(projectPath);
                        break;
                    }

                    case Platforms.Android:
                    {
                        string projectPath = Path.Combine(ProjectRoot, "Builders", "Android");
                        Directory.CreateDirectory(Path.Combine(projectPath, "Packages"));

                        string metaPath = Path.Combine(projectPath, "Meta.json");
                        CreateMetaForBuilderPath(metaPath);

                        await BuildFreshProject(projectPath);
                        break;
                    }

                    case Platforms.iOS:
                    {
                        string projectPath = Path.Combine(ProjectRoot, "Builders", "iOS");
                        Directory.CreateDirectory(Path.Combine(projectPath, "Packages"));

                        string metaPath = Path.Combine(projectPath, "Meta.json");
                        CreateMetaForBuilderPath(metaPath);

                        await BuildFreshProject(projectPath);
                        break;
                    }

                    case Platforms.Standalone:
                    {
                        string projectPath = Path.Combine(ProjectRoot, "Builders", "Standalone");
                        Directory.CreateDirectory(Path.Combine(projectPath, "Packages"));

                        string metaPath = Path.Combine(projectPath, "Meta.json");
                        CreateMetaForBuilderPath(metaPath);

                        await BuildFreshProject(projectPath);
                        break;
                    }

                    case Platforms.VisionOS:
                    {
                        string projectPath = Path.Combine(ProjectRoot, "Builders", "VisionOS");
                        Directory.CreateDirectory(Path.Combine(projectPath, "Packages"));

                        string metaPath = Path.Combine(projectPath, "Meta.json");
                        CreateMetaForBuilderPath(metaPath);

                        await BuildFreshProject(projectPath);
                        break;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Writes Meta.json with IsParent false. Failures are printed to the console and rethrown,
        /// which makes CreateProjectForPlatform stop before the editor is launched for that folder.
        /// </summary>
        private static void CreateMetaForBuilderPath(string path)
        {
            try
            {
                Metadata metaData = new Metadata() {IsParent = false };
                string jsonData = JsonUtility.ToJson(metaData);
                File.WriteAllText(path, jsonData);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw;
            }
        }

        /// <summary>
        /// Runs a second editor process through CreateProcessManager with four arguments:
        /// -batchmode for no window, -createProject on the builder folder, -noUpm to turn off the
        /// package manager for that run, and -quit to exit when done. A BuildLogs folder is created
        /// inside the project first.
        /// </summary>
        private static async Task BuildFreshProject(string projectPath)
        {
            string editorPath = EditorPath();
            string logsPath = Path.Combine(projectPath, "BuildLogs");
            Directory.CreateDirectory(logsPath);
            string buildCode = "-batchmode -createProject \"" + projectPath + "\" -noUpm -quit";

            await CreateProcessManager.CreateBuilderProject(editorPath, buildCode, projectPath);
        }

        /// <summary>
        /// On macOS, EditorApplication.applicationPath names the .app bundle, and the binary to
        /// launch is Contents/MacOS/Unity inside it; on other hosts the path is used as is.
        /// </summary>
        public static string EditorPath()
        {
            string editorPath = EditorApplication.applicationPath;

            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            {
                editorPath = Path.Combine(EditorApplication.applicationPath, "Contents", "MacOS", "Unity");
            }

            return editorPath;
        }

        /// <summary>
        /// The substring test runs over the last folder name of the path only, and the first match
        /// wins in the order below: Win, Mac, iOS, Android, then Standalone. Standalone maps to the
        /// host's own desktop target.
        /// </summary>
        public static BuildTarget GetBuildTargetForProjectPath(string projectPath)
        {
            // Trailing separators are trimmed first, so ".../Builders/Win/" yields Win rather than
            // an empty name. The tests are case-sensitive, and a VisionOS folder matches none of
            // them, so it gets NoTarget.
            string folderName = Path.GetFileName(projectPath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));

            if (folderName.Contains("Win"))
                return BuildTarget.StandaloneWindows64;
            if (folderName.Contains("Mac"))
                return BuildTarget.StandaloneOSX;
            if (folderName.Contains("iOS"))
                return BuildTarget.iOS;
            if (folderName.Contains("Android"))
                return BuildTarget.Android;

            if (folderName.Contains("Standalone"))
            {
                if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
                {
                    return BuildTarget.StandaloneOSX;
                }
                else
                {
                    return BuildTarget.StandaloneWindows64;
                }
            }

            // NoTarget makes OpenProjectForPlatformWithMethodExecution return without launching an
            // editor.
            return BuildTarget.NoTarget;
        }
    }
}
