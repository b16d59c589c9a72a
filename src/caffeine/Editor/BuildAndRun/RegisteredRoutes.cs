/*
 * Loads, at editor start-up outside batch mode, a per-user JSON registration file that lists
 * viewer executables. Entries whose files exist are split into public VR and non-VR path lists.
 * Entries whose paths are missing are collected and then deleted from the loaded data, which is
 * written back to the same file. The parsed wrapper, the config path and the removal list are
 * shared static state between Init and CleanupConfig. Init is public and can run again: it
 * rebuilds both lists, while the removal list keeps growing across calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEditor;
using UnityEngine;

namespace Caffeine.Editor.BuildAndRun
{
    [InitializeOnLoad]
    public static class RegisteredRoutes
    {
        /// <summary>
        /// These lists start empty and are replaced with new lists only when the file parses and
        /// contains a viewer list. Otherwise they keep their previous contents.
        /// </summary>
        public static List<string> VRApplicationPaths = new ();
        public static List<string> NonVRApplicationPaths = new ();

        private static Scriptables.Cache.RegisteredViewersWrapper _registeredViewers;

        private static string _registeredConfigPath;

        static RegisteredRoutes()
        {
            // Batch-mode runs skip loading, so both lists stay empty there.
            if(Application.isBatchMode) return;
            Init();
        }

        /// <summary>
        /// This list is never cleared, so paths marked by an earlier Init are still removed during
        /// later cleanups.
        /// </summary>
        private static List<string> _markedForRemoval = new ();

        public static void Init()
        {
            string myCompanyName = "Bratator";
            string myProductName = "BriraDor";
            _registeredConfigPath = "";

            if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
            {
                _registeredConfigPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData).Replace("Local", "LocalLow");

                _registeredConfigPath = Path.Combine(_registeredConfigPath, myCompanyName, myProductName, "Registration.Config");
            }
            else if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer)
            {
                _registeredConfigPath = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);

                _registeredConfigPath = Path.Combine(_registeredConfigPath, "Library", "Application Support", myCompanyName, myProductName, "Registration.Config");
            }
            else
            {
                Debug.LogWarning("Platform not supported for detecting registered routes.");
                return;
            }

            // A missing file leaves the lists and the config untouched.
            if (File.Exists(_registeredConfigPath))
            {
                try
                {
                    string json = File.ReadAllText(_registeredConfigPath);
                    _registeredViewers = JsonUtility.FromJson<Scriptables.Cache.RegisteredViewersWrapper>(json);

                    // This return leaves Init entirely, so CleanupConfig is skipped when the file
                    // holds no viewer list.
                    if (_registeredViewers?.RegisteredViewers == null) return;

                    // Fresh lists stop a repeated Init from adding the same paths twice.
                    VRApplicationPaths = new List<string>();
                    NonVRApplicationPaths = new List<string>();

                    foreach (Scriptables.Cache.RegisteredViewer viewer in _registeredViewers.RegisteredViewers)
                    {
                        switch (viewer.Type)
                        {
                            case Scriptables.Cache.ViewerType.NonVR:

                                // An entry whose path is empty or missing on disk is marked for
                                // removal. Empty paths are later ignored by the removal step, so
                                // such entries stay in the file. Viewer types other than these two
                                // are skipped.
                                if (!string.IsNullOrEmpty(viewer.ExecutablePath) && File.Exists(viewer.ExecutablePath))
                                {
                                    AddExePathToListIfPresent(viewer.ExecutablePath, false);
                                }
                                else
                                {
                                    _markedForRemoval.Add(viewer.ExecutablePath);
                                }

                                break;
                            case Scriptables.Cache.ViewerType.VR:

                                if (!string.IsNullOrEmpty(viewer.ExecutablePath) && File.Exists(viewer.ExecutablePath))
                                {
                                    AddExePathToListIfPresent(viewer.ExecutablePath, true);

                                }
                                else
                                {
                                    _markedForRemoval.Add(viewer.ExecutablePath);
                                }

                                break;

                        }
                    }
                }
                catch (Exception ex)
                {
                    Debug.LogError($"Failed to load registered routes: {ex.Message}");
                }

                // Cleanup also runs after a read or parse error; its guards then return early if
                // no viewer list was loaded.
                CleanupConfig();
            }
        }

        private static void CleanupConfig()
        {
            // Nothing is written when there are no viewers or nothing is marked, so an unchanged
            // config file is left alone.
            if (_registeredViewers?.RegisteredViewers == null || _registeredViewers.RegisteredViewers.Count <= 0) return;
            if (_markedForRemoval == null || _markedForRemoval.Count <= 0) return;

            foreach (string marked in _markedForRemoval)
            {
                RemoveExePathFromRegisteredViewers(marked);
            }

            try
            {
                // The remaining viewers are written back as pretty-printed JSON, replacing the
                // whole file.
                string json = JsonUtility.ToJson(_registeredViewers, true);
                File.WriteAllText(_registeredConfigPath, json);
            }
            catch (Exception ex)
            {
                Debug.LogError($"Failed to write registered routes: {ex.Message}");
            }
        }

        /// <summary>
        /// Add an executable path to the viewer list if it exists
        /// </summary>
        private static void AddExePathToListIfPresent(string exePath, bool isVRPath)
        {
            if (string.IsNullOrEmpty(exePath)) return;

            if (!File.Exists(exePath)) return;

            if (isVRPath)
            {
                VRApplicationPaths.Add(exePath);
            }
            else
            {
                NonVRApplicationPaths.Add(exePath);
            }
        }

        /// <summary>
        /// Remove the registered viewers that point to the given executable path
        /// </summary>
        private static void RemoveExePathFromRegisteredViewers(string exePath) {
            if (string.IsNullOrEmpty(exePath)) return;

            // Every entry whose path matches, ignoring case, is removed, so "C:\A\v.exe" also
            // drops "c:\a\V.EXE".
            _ = _registeredViewers.RegisteredViewers.RemoveAll(viewer => string.Equals(viewer.ExecutablePath, exePath, StringComparison.OrdinalIgnoreCase));
        }
    }
}
