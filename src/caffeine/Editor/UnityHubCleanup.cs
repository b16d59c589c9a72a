/*
 * Removes the builder projects listed by BuilderProjectManager from Unity Hub's projects-v1.json,
 * and from the editor's recently-used registry entries, each time the editor loads on Windows. It
 * parses the JSON, collects the keys under data that equal a builder path, and stops if none
 * match. Otherwise it kills any Unity Hub process, deletes those keys, clears matching registry
 * values through reflection, and writes the JSON back. Registry errors and a failed write are
 * swallowed so editor startup continues.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using UnityEditor;
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Caffeine.Editor
{
    /// <summary>
    /// Cleanup function that removes the builder projects from the Unity Hub's project list whenever the editor loads.
    /// </summary>
    public static class UnityHubCleanup
    {
        /// <summary>
        /// Unity calls this after each domain reload. Only Windows proceeds, so the macOS path
        /// below is not reached from here.
        /// </summary>
        [InitializeOnLoadMethod]
        public static void Init()
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                CleanupUnityHUBProjectList();
            return;
        }

        /// <summary>
        /// Remove the given Caffeine projects from the Unity Hub's project list.
        /// </summary>
        static void CleanupUnityHUBProjectList()
        {
            // Headless batch-mode editors skip the cleanup.
            if (Application.isBatchMode)
                return;

            // Stays empty on other platforms; File.Exists then returns false and the method exits.
            string unityHubProjectsPath = "";
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                unityHubProjectsPath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "UnityHub", "projects-v1.json");
            else if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
                unityHubProjectsPath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "Library", "Application Support", "UnityHub", "projects-v1.json");

            var builderProjectPaths = new List<string>
            {
                BuilderProjectManager.WinBuildProjectPath,
                BuilderProjectManager.MacBuildProjectPath,
                BuilderProjectManager.AndroidBuildProjectPath,
                BuilderProjectManager.IosBuildProjectPath,
                BuilderProjectManager.StandaloneBuildProjectPath,
                BuilderProjectManager.VisionOSBuildProjectPath,
            };
            if (!File.Exists(unityHubProjectsPath))
                return;
            string texxt = File.ReadAllText(unityHubProjectsPath);
            var jobject = JObject.Parse(texxt);

            if (jobject["data"] is not JObject dataObject)
                return;

            // Keys are project paths compared exactly with the default string comparer, so a
            // different slash direction or letter case does not match.
            var builderProjectPathsSet = new System.Collections.Generic.HashSet<string>(builderProjectPaths);
            var entriesToRemove = dataObject.Properties()
                                            .Select(prop => prop.Name)
                                            .Where(key => builderProjectPathsSet.Contains(key))
                                            .ToList();

            if (entriesToRemove.Count < 1)
                return;

            // Every process whose name contains "Unity Hub" is killed before the file is written;
            // a failure such as an already exited process is ignored.
            foreach (var process in Process.GetProcesses())
            {
                if (!process.ProcessName.Contains("Unity Hub"))
                    continue;

                try
                {
                    process.Kill();
                }
                //In case the hub shuts down on its own
                catch { }
            }

            foreach (var key in entriesToRemove)
            {
                dataObject.Remove(key);
            }
            // The registry pass uses the full builder path list, not only the entries found in the
            // JSON.
            RemoveSpecifiedRecentlyUsedProjectPaths(builderProjectPaths);

            try
            {
                File.WriteAllText(unityHubProjectsPath, jobject.ToString());
            }
            //In case the hub writes to it
            catch { }
        }

        /// <summary>
        /// Registry entries are slightly different than JSON entries, so we need to handle them separately
        /// The Registry entries are also not in a consistent format, so we need to normalize them before comparing them
        /// </summary>
        static void RemoveSpecifiedRecentlyUsedProjectPaths(List<string> pathsToRemove)
        {
            try
            {
                // Registry types are looked up by name in the core library; if any type, field or
                // method is missing, the method returns without changes.
                var registryType = typeof(object).Assembly.GetType("Microsoft.Win32.Registry");
                var registryKeyType = typeof(object).Assembly.GetType("Microsoft.Win32.RegistryKey");
                if (registryType == null || registryKeyType == null)
                {
                    return;
                }

                FieldInfo currentUserField = registryType.GetField("CurrentUser", BindingFlags.Static | BindingFlags.Public);
                if (currentUserField == null)
                {
                    return;
                }

                var currentUser = currentUserField.GetValue(null);
                if (currentUser == null)
                {
                    return;
                }

                MethodInfo openSubKeyMethod = registryKeyType.GetMethod("OpenSubKey", new Type[] { typeof(string), typeof(bool) });
                if (openSubKeyMethod == null)
                {
                    return;
                }

                // Opened writable (second argument true) so values can be deleted, and disposed
                // through IDisposable when done.
                var key = openSubKeyMethod.Invoke(currentUser, new object[] { @"SOFTWARE\Unity Technologies\Unity Editor 5.x", true });
                using (key as IDisposable)
                {
                    if (key == null)
                        return;

                    var getValueNamesMethod = registryKeyType.GetMethod("GetValueNames");
                    var valueNames = getValueNamesMethod?.Invoke(key, null) as string[];

                    var getValueMethod = registryKeyType.GetMethod("GetValue", new Type[] { typeof(string) });
                    var deleteValueMethod = registryKeyType.GetMethod("DeleteValue", new Type[] { typeof(string) });

                    if (valueNames == null || getValueMethod == null || deleteValueMethod == null)
                        return;

                    // Remove specified recently used project paths
                    foreach (var valueName in valueNames)
                    {
                        if (!valueName.StartsWith("RecentlyUsedProjectPaths"))
                            continue;

                        var value = getValueMethod.Invoke(key, new object[] { valueName }) as byte[];
                        if (value == null)
                            continue;

                        // Each value is decoded from UTF-8 bytes, slashes normalised, then
                        // trailing NULs and whitespace trimmed, e.g. C:\Proj\Win followed by a NUL
                        // compares as C:/Proj/Win.
                        var projectPath = Encoding.UTF8.GetString(value);

                        // Normalize both paths for comparison
                        var normalizedProjectPath = NormalizePathForComparison(projectPath).TrimEnd('\0').Trim();

                        foreach (var pathToRemove in pathsToRemove)
                        {
                            var normalizedPathToRemove = NormalizePathForComparison(pathToRemove);

                            if (normalizedProjectPath == normalizedPathToRemove)
                            {
                                // Deletion happens inside the path loop, so a value is deleted for
                                // each builder path it matches.
                                deleteValueMethod.Invoke(key, new object[] { valueName });
                            }
                        }
                    }
                }
            }
            //Fix for old editors where registry name was different
            catch { }
        }

        /// <summary>
        /// Only backslashes become forward slashes; case and trailing slashes are left as they are,
        /// so comparisons stay case-sensitive.
        /// </summary>
        private static string NormalizePathForComparison(string path)
        {
            return path.Replace("\\", "/");
        }
    }
}
