/*
 * Runs a Unity build in a separate command-line Unity process, retries failed attempts, and
 * reports progress and idle time to BuildProcessor for the task's BuildTarget. Build adds -logFile
 * and -buildLog paths to the launch arguments, starts the process and records its PID. It then
 * hooks two EditorApplication.update callbacks: one forwards new prefixed lines from the build
 * log, and the other reports how long the Unity log has gone unchanged. A FileSystemWatcher on the
 * Unity log resets the idle timestamp each time the file changes. Subclasses only set BuildTarget,
 * and instances need disposing to stop the watchers.
 */
using Caffeine.Editor.Build.Process;
using Caffeine.Editor.Utilities;
using Caffeine.Scriptables.Cache;
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using UnityEditor;
using UnityEngine;

namespace Caffeine.Editor.Management.Processes
{
    /// <summary>
    /// BuildTarget is set in a subclass constructor. For a target outside the five handled in
    /// ProcessLogMessage and UpdateIdleTime, no status reaches BuildProcessor.
    /// </summary>
    public class BuildTask : IDisposable
    {
        /// <summary>
        /// Each StartUnityLogMonitoring call adds a watcher, so each retried attempt adds another
        /// one. They are released only by CleanupLogWatchers.
        /// </summary>
        private List<FileSystemWatcher> logWatchers = new List<FileSystemWatcher>();
        private bool _disposed = false;
        protected BuildTarget BuildTarget;
        private double _unityLogIdleTime = 0.0;
        private double _heartIdleTime = 0.0;
        private DateTime _lastUnityLogStamp;
        private DateTime _lastHeartStamp;
        private string _unityLogFilePath;
        private string _heartBeatFilePath;
        /// <summary>
        /// Byte offset into the build log up to which lines were already returned. It is kept
        /// across attempts and calls and is never reset here.
        /// </summary>
        private long _lastLogPosition = 0;
        
        /// <summary>
        /// Runs on every editor update. It forwards only lines starting with [BUILDER] or
        /// [UPLOADER], with the tag removed and the rest trimmed; for example "[BUILDER] Compiling"
        /// becomes "Compiling". Other lines are dropped.
        /// </summary>
        private void LogMonitoring(string logFilePath)
        {
            List<string> newLines = GetNewLinesFromFile(logFilePath);

            foreach (var line in newLines)
            {
                if (string.IsNullOrEmpty(line)) continue;

                if (line.StartsWith("[BUILDER]"))
                {
                    string displayLog = line.Replace("[BUILDER]", "").Trim();
                    ProcessLogMessage(displayLog);
                }
                else if (line.StartsWith("[UPLOADER]"))
                {
                    string displayLog = line.Replace("[UPLOADER]", "").Trim();
                    ProcessLogMessage(displayLog);
                }
            }
        }

        /// <summary>
        /// Needs to be an always-on thing since Unity could choke on threads
        /// </summary>
        /// <param name="logFilePath"></param>
        private void StartUnityLogMonitoring(string logFilePath)
        {
            // The watcher callback and UnityLogActivity read these fields. Setting the stamp to
            // now makes idle time count from the moment monitoring starts.
            _unityLogFilePath = logFilePath;
            _lastUnityLogStamp = DateTime.Now;
            _unityLogIdleTime = 0.0;
    
            // Start watching the log file for changes
            ObserveLogWithWatcher(logFilePath);
        }

        /// <summary>
        /// The filter limits events to the one file name in that directory. An empty path, or a
        /// path with no directory part, returns without creating a watcher.
        /// </summary>
        public void ObserveLogWithWatcher(string logFilePath)
        {
            if (string.IsNullOrEmpty(logFilePath)) return;

            string directory = Path.GetDirectoryName(logFilePath);
            if (string.IsNullOrEmpty(directory)) return;

            var watcher = new FileSystemWatcher(directory)
            {
                Filter = Path.GetFileName(logFilePath),
                NotifyFilter = NotifyFilters.Size | NotifyFilters.LastWrite // watch for file size changes and write events
            };

            // The watcher raises Changed on a thread-pool thread, and the handler only resets the
            // timestamp that the editor-thread UnityLogActivity reads.
            watcher.Changed += (s, e) =>
            {
                // Events are matched against the most recently stored Unity log path.
                if (e.FullPath == _unityLogFilePath)
                {
                    _lastUnityLogStamp = DateTime.Now;
                    _unityLogIdleTime = 0.0; // reset idle time when log changes
                }
            };
            

            watcher.EnableRaisingEvents = true;
            logWatchers.Add(watcher);
        }
        
        /// <summary>
        /// The Unity log must be quiet for at least 180 seconds before idle time is shown; below
        /// that, 0 is passed, which clears the display. For example, 200 seconds of silence shows
        /// "Idle: 00:03:20".
        /// </summary>
        private void UnityLogActivity()
        {
            double idleSeconds = (DateTime.Now - _lastUnityLogStamp).TotalSeconds;
            if(idleSeconds >= 180)
            {
                UpdateIdleTime(idleSeconds);
            }
            else
            {
                UpdateIdleTime(0.0);
            }
        } 

        /// <summary>
        /// Empty messages are dropped before the target switch.
        /// </summary>
        private void ProcessLogMessage(string message)
        {
            if (string.IsNullOrEmpty(message)) return;

            switch (BuildTarget)
            {
                case BuildTarget.Android:
                    BuildProcessor.UpdateMessageFromBuild(BuildTarget.Android, message);
                    break;
                case BuildTarget.StandaloneWindows64:
                    BuildProcessor.UpdateMessageFromBuild(BuildTarget.StandaloneWindows64, message);
                    break;
                case BuildTarget.iOS:
                    BuildProcessor.UpdateMessageFromBuild(BuildTarget.iOS, message);
                    break;
                case BuildTarget.StandaloneOSX:
                    BuildProcessor.UpdateMessageFromBuild(BuildTarget.StandaloneOSX, message);
                    break;
                case BuildTarget.VisionOS:
                    BuildProcessor.UpdateMessageFromBuild(BuildTarget.VisionOS, message);
                    break;
            }
        }

        /// <summary>
        /// Whole seconds are split into hours, minutes and seconds. For example, 3725.7 floors to
        /// 3725, which is 1 h, 2 min and 5 s, shown as "Idle: 01:02:05". Hours are not wrapped at
        /// 24. Anything under one second sends a single space.
        /// </summary>
        private void UpdateIdleTime(double idleTime)
        {
            string formattedIdleTime = " ";
            if (idleTime >= 1.0)
            {
                int totalSeconds = (int)Math.Floor(idleTime);
                int hours = totalSeconds / 3600;
                int minutes = (totalSeconds % 3600) / 60;
                int seconds = totalSeconds % 60;
                formattedIdleTime = string.Format("Idle: {0:D2}:{1:D2}:{2:D2}", hours, minutes, seconds);
            }

            switch (BuildTarget)
            {
                case BuildTarget.Android:
                    BuildProcessor.UpdateIdleTimeFor(BuildTarget.Android, formattedIdleTime);
                    break;
                case BuildTarget.StandaloneWindows64:
                    BuildProcessor.UpdateIdleTimeFor(BuildTarget.StandaloneWindows64, formattedIdleTime);
                    break;
                case BuildTarget.iOS:
                    BuildProcessor.UpdateIdleTimeFor(BuildTarget.iOS, formattedIdleTime);
                    break;
                case BuildTarget.StandaloneOSX:
                    BuildProcessor.UpdateIdleTimeFor(BuildTarget.StandaloneOSX, formattedIdleTime);
                    break;
                case BuildTarget.VisionOS:
                    BuildProcessor.UpdateIdleTimeFor(BuildTarget.VisionOS, formattedIdleTime);
                    break;
            }
        }

        /// <summary>
        /// Builds a timestamped file name such as 03_14_24-09-05-07.log. Characters that are
        /// invalid in file names become underscores. Two calls within the same second give the same
        /// name.
        /// </summary>
        private string GetSafeLogName()
        {
            string dateTime = DateTime.Now.ToString("MM_dd_yy-HH-mm-ss");
            dateTime = Path.GetInvalidFileNameChars().Aggregate(dateTime, (current, invalidChar) => current.Replace(invalidChar, '_'));

            return dateTime + ".log";
        }
        
        /// <summary>
        /// Builds the Native project from the path.
        /// </summary>
        /// <param name="launchCode">Command line launch parameters</param>
        /// <param name="unityLaunchPath">Path to the Unity executable.</param>
        /// <param name="projectPath">Path to the project to build.</param>
        /// <param name="token">Cancellation token for the operation.</param>
        /// <returns>True if the operation was successful, false otherwise.</returns>
        public async Task<bool> Build(string unityLaunchPath, string launchCode, string projectPath, CancellationToken token)
        {
            // Cancellation is checked before any directories are created or the process is
            // started.
            token.ThrowIfCancellationRequested();
            
            // Set Unity log file path
            string logFilePath = Path.Combine(projectPath, "Logs");
            Directory.CreateDirectory(logFilePath);
            logFilePath = Path.Combine(logFilePath, "UnityLog.txt");
            // The paths are quoted so that spaces in projectPath survive argument parsing.
            launchCode += $" -logFile \"{logFilePath}\"";
            
            // Define a fallback build log in case Unity doesn't have an external build log init (saved it to their internal cache)
            string buildLogFilePath = Path.Combine(projectPath, "BuildLogs");
            Directory.CreateDirectory(buildLogFilePath);
            string buildLogName = GetSafeLogName();
            buildLogFilePath = Path.Combine(buildLogFilePath, buildLogName);
            launchCode += $" -buildLog \"{buildLogFilePath}\"";

            // Add additional parameters, if any
            var additionalLaunchParameters = AdditionalLaunchParameters();
            // The settings value is appended with no separator, so it has to begin with a space of
            // its own.
            if (!string.IsNullOrEmpty(additionalLaunchParameters))
            {
                launchCode += additionalLaunchParameters;
            }
            
            // Prepare the process with the Unity command line
            int retryCount = 0;
            bool buildSuccess = false;
            EditorApplication.CallbackFunction buildLogAction = null;
            EditorApplication.CallbackFunction activityLogAction = null;
            System.Diagnostics.Process process = null;

            // The registered callback reads the captured process variable, so it kills whichever
            // attempt is running when cancellation occurs.
            token.Register(() =>
            {
                if (process != null && token.IsCancellationRequested && !process.HasExited)
                {
                    process.Kill();
                }
            });
            
            try
            {
                // At most three attempts are made. The loop ends early once an attempt exits with
                // code 0.
                while (retryCount < 3 && !buildSuccess)
                {
                    try
                    {
                        // Kills a process left running by an attempt that threw before its wait
                        // finished.
                        if (process != null && !process.HasExited)
                        {
                            process.Kill();
                            process.Dispose();
                        }
                        token.ThrowIfCancellationRequested();
                        BuildProcessManager.RemovePreviousBuildAttemptForPath(projectPath);
                        process = new System.Diagnostics.Process();
                        process.StartInfo.FileName = unityLaunchPath;
                        process.StartInfo.Arguments = launchCode;
                        process.StartInfo.CreateNoWindow = false;
                        process.EnableRaisingEvents = true;
                        process.Start();
                        if (BuilderSettings.Instance != null && BuilderSettings.Instance.ThreadPriority)
                        {    
                            // Priority is raised only when the setting is on and the host is not
                            // macOS.
                            if (!RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
                            {
                                process.PriorityClass = System.Diagnostics.ProcessPriorityClass.AboveNormal;
                            }
                        } 
                        BuildProcessManager.WritePIDToPath(process.Id, projectPath);
                        ProcessLogMessage("Build Process Has Started");
                        
                        // The Unity log is monitored only if the file already exists right after
                        // start. Otherwise this attempt reports no idle time.
                        if (File.Exists(logFilePath))
                        {
                            StartUnityLogMonitoring(logFilePath);
                            activityLogAction = () =>
                            {
                                try
                                {
                                    UnityLogActivity();
                                }
                                catch (Exception ex)
                                {
                                    Debug.LogError($"Error during log monitoring: {ex.Message}");
                                }
                            };
                        }

                        // Start log monitoring
                        buildLogAction = () =>
                        {
                            try
                            {
                                LogMonitoring(buildLogFilePath);
                            }
                            catch (Exception ex)
                            {
                                Debug.LogError($"Error during log monitoring: {ex.Message}");
                            }
                        };
                        
                        EditorApplication.update -= activityLogAction;
                        EditorApplication.update -= buildLogAction;
                        
                        if (File.Exists(logFilePath))
                        {
                            EditorApplication.update += activityLogAction;
                        }
                        EditorApplication.update += buildLogAction;
                        
                        // The wait runs on a thread-pool thread so that the editor main thread
                        // keeps running the update callbacks while the build runs.
                        await Task.Run(() => process.WaitForExit());
                        var exitCode = process.ExitCode;

                        if (exitCode == 0)
                        {
                            buildSuccess = true;
                        }
                        else
                        {
                            // Exit codes defined in ExitCodes end Build at once with false and no
                            // retry; the finally block still runs. Any other nonzero code is
                            // retried after a 10-second delay.
                            if (Enum.IsDefined(typeof(ExitCodes), exitCode))
                            {
                                ProcessLogMessage($"Build Process Error: {exitCode}");
                                return false;
                            }
                            retryCount++;
                            if (retryCount < 3)
                            {
                                // If cancellation interrupts this delay, the catch below handles
                                // it. When another attempt remains, that catch's own delay throws
                                // again with the same token, so Build ends with an exception after
                                // the finally block runs.
                                await Task.Delay(TimeSpan.FromSeconds(10), token);
                            }
                        }
                    }
                    catch
                    {
                        // Any exception in an attempt, such as a failed Start or the cancellation
                        // check, uses up one of the three attempts.
                        retryCount++;
                        if (retryCount < 3)
                        {
                            await Task.Delay(TimeSpan.FromSeconds(10), token);
                        }
                    }
                }
            }
            finally
            {
                // Unhooks the latest callbacks and disposes the last process. The watchers stay
                // active until Dispose or CleanupLogWatchers is called.
                EditorApplication.update -= activityLogAction;
                EditorApplication.update -= buildLogAction;
                process?.Dispose();
                if (token.IsCancellationRequested)
                {
                    ProcessLogMessage("Build Process Cancelled");
                }
            }
            
            return buildSuccess;
        }
        
        /// <summary>
        /// The file is opened with FileShare.ReadWrite so it can be read while Unity keeps writing
        /// to it. Only text after _lastLogPosition is returned. A line still being written comes
        /// back in two pieces across separate calls.
        /// </summary>
        private List<string> GetNewLinesFromFile(string filePath)
        {
            List<string> newLines = new List<string>();
            if (!File.Exists(filePath))
            {
                return newLines;
            }

            try
            {
                using FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                // If the length is at or below the saved offset, nothing is read. A truncated file
                // yields no lines until it grows past the old offset.
                if (fs.Length <= _lastLogPosition)
                {
                    return newLines;
                }

                fs.Seek(_lastLogPosition, SeekOrigin.Begin);
                using StreamReader reader = new StreamReader(fs);
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    newLines.Add(line);
                }
                // The reader runs to the end of the stream, so this saves the file length as it
                // stood during the read.
                _lastLogPosition = fs.Position;
            }
            catch (Exception ex)
            {   
                // There is a chance that the file doesn't exist or updates too fast.
                // Don't throw exceptions or send them to Debug.LogError
                Debug.Log("Log Error: " + ex.Message);
            }

            return newLines;
        }

        /// <summary>
        /// Turns an empty setting into null so that Build skips appending it.
        /// </summary>
        private static string AdditionalLaunchParameters()
        {
            return string.IsNullOrEmpty(BuilderSettings.Instance.CLIParameters) ? null : BuilderSettings.Instance.CLIParameters;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// With no finalizer declared here, disposing is true only when called through Dispose.
        /// Repeated calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed) return;
            
            if (disposing)
            {
                CleanupLogWatchers();
            }

            _disposed = true;
        }
        
        /// <summary>
        /// Events are switched off before each watcher is disposed, and the list is then emptied,
        /// so a second call finds nothing to release.
        /// </summary>
        public void CleanupLogWatchers()
        {
            foreach (var watcher in logWatchers.Where(watcher => watcher != null))
            {
                watcher.EnableRaisingEvents = false;
                watcher.Dispose();
            }
            logWatchers.Clear();
        }
    }
    
    /// <summary>
    /// Sets only the target used for status routing. The build itself is the inherited Build.
    /// </summary>
    public class IOSProcess : BuildTask
    { 
        public IOSProcess()
        {
            BuildTarget = BuildTarget.iOS;
        }
    }
    /// <summary>
    /// Same as IOSProcess, but routes status to the macOS standalone target.
    /// </summary>
    public class MacProcess : BuildTask
    { 
        public MacProcess()
        {
            BuildTarget = BuildTarget.StandaloneOSX;
        }
    }
}
