/*
 * Links destination folders to the caffeine package folder by starting shell commands from the
 * editor. On the Windows editor, all destinations go into one cmd.exe call that makes mklink /J
 * junctions. On the macOS editor, each destination gets its own ln -s process. The code starts
 * processes without waiting for them, and a failure to start is only logged.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Caffeine.Editor.Management
{
    public static class SymlinkUtility
    {
        public static void CreateSymlinks(string caffeinePackagePath, List<string> caffeineDestinationPaths)
        {
            if(Application.platform == RuntimePlatform.WindowsEditor)
            {
                // With /C, cmd.exe runs the command string that follows and then exits.
                StringBuilder arguments = new StringBuilder("/C ");

                // A quote in the package path would break the quoted mklink arguments, so that
                // case queues nothing.
                if(!string.IsNullOrEmpty(caffeinePackagePath) && !caffeinePackagePath.Contains("\"") && caffeineDestinationPaths?.Count >= 1)
                {
                    foreach(var item in caffeineDestinationPaths)
                    {
                        // Destinations that already exist, or that contain a quote, are skipped.
                        if(!System.IO.Directory.Exists(item) && item?.Contains("\"") != true)
                        {
                            // Commands are chained with &&, so each mklink runs only if the one
                            // before it succeeded.
                            arguments.Append("mklink /J \"" + item + "\" \"" + caffeinePackagePath + "\" && ");
                        }
                    }
                }

                // A length of 3 ("/C " alone) means nothing was queued, so no process is started.
                if(arguments.Length <= 5)
                {
                    return;
                }

                // Drops the final " && ". For example, "/C mklink /J "a" "b" && " becomes "/C
                // mklink /J "a" "b"".
                arguments.Length -= 4;
                ProcessStartInfo processStartInfo = new ProcessStartInfo("cmd.exe") { Arguments = arguments.ToString() };

                try
                {
                    System.Diagnostics.Process process = new System.Diagnostics.Process { StartInfo = processStartInfo };
                    process.Start();
                }
                catch(System.Exception exception)
                {
                    Debug.Log($"Symlink Exception: {exception.Message}");
                }
            }
            else if(Application.platform == RuntimePlatform.OSXEditor)
            {
                if(!string.IsNullOrEmpty(caffeinePackagePath) && caffeineDestinationPaths?.Count >= 1)
                {
                    foreach(string item in caffeineDestinationPaths)
                    {
                        // ln -s takes the target first and the link name second, so the package
                        // path comes before each destination.
                        ProcessStartInfo processStartInfo = new ProcessStartInfo("ln")
                        {
                            Arguments = $"-s \"{EscapeArgument(caffeinePackagePath)}\" \"{EscapeArgument(item)}\""
                        };

                        try
                        {
                            System.Diagnostics.Process process = new System.Diagnostics.Process { StartInfo = processStartInfo };
                            process.Start();
                        }
                        catch(System.Exception exception)
                        {
                            Debug.Log($"Symlink Exception: {exception.Message}");
                        }
                    }
                }
            }
            else
            {
                Debug.LogWarning("Unsupported platform for symlink creation.");
            }
        }

        /// <summary>
        /// Backslashes are doubled before quotes are escaped, so the backslashes added for quotes
        /// are not doubled again. A null value returns null.
        /// </summary>
        private static string EscapeArgument(string value)
        {
            return value?.Replace("\\", "\\\\").Replace("\"", "\\\"");
        }
    }
}
