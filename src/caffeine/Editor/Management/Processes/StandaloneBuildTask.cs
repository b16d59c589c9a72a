/*
 * Launches a Unity process from a given executable and argument string to build a project, with up
 * to three attempts, and reports whether any attempt exited with code 0. Build adds log-file
 * arguments that point into the project's Logs and BuildLogs folders and starts the process. It
 * then hooks two callbacks into EditorApplication.update, which poll those files while a
 * thread-pool task waits for the process to exit. The build-log callback reads only what was
 * appended since its previous poll, tracked in instance fields, and passes tagged lines on to
 * ProcessLogMessage. Cancelling the token kills the running process, and the finally block unhooks
 * the current callbacks and disposes the process.
 */
#nullable enable
using System.Diagnostics;
using UnityEditor;

namespace Caffeine.Editor.Management.Processes{
    using OSPlatform = System.Runtime.InteropServices.OSPlatform;
    using Caffeine.Scriptables.Cache;
    
    using System.IO;
    using System.Threading.Tasks;
    using System;
    using UnityEngine;
    using System.Runtime.InteropServices;
    using System.Collections.Generic;
    using System.Threading;
    using System.Linq;

    public class StandaloneBuildTask {


        /// <summary>
        /// Set by subclass constructors to the platform they build for.
        /// </summary>
        protected BuildTarget BuildTarget;
        
        // For detecting when a log goes idle
        private DateTime _lastLogUpdateTime;
        private float _secondsIdle;
        /// <summary>
        /// Byte offset in the build log up to which lines have already been returned; it persists
        /// across polls, so each poll reads only newly appended text.
        /// </summary>
        private long _lastLogPosition;
 
       
        /// <summary>
        /// Forwards only lines tagged [BUILDER] or [UPLOADER], with the tag stripped, so "[BUILDER]
        /// Compiling" becomes "Compiling"; untagged and empty lines are dropped.
        /// </summary>
        private void LogMonitoring(string logFilePath) {
            List<string> newLines = GetNewLinesFromFile(logFilePath);
            
            foreach (var line in newLines) {
                if (!string.IsNullOrEmpty(line)) {
                    if (line.StartsWith("[BUILDER]")) {
                        // Replace removes every occurrence of the tag, not only the leading one.
                        string message = line.Replace("[BUILDER]", "").Trim();
                        ProcessLogMessage(message);
                    } else if (line.StartsWith("[UPLOADER]")) {
                        string message = line.Replace("[UPLOADER]","").Trim();
                        ProcessLogMessage(message);
                    }
                }
            }
        }
        
        private void ActivityMonitoring(string logFilePath) {
            float secondsNotUpdating = MonitorLogForActivity(logFilePath);
        }
        
        private void ProcessLogMessage(string message) {
            if (string.IsNullOrEmpty(message)) return;
        }

        /// <summary>
        /// Produces a name of the form MM_dd_yy-HH-mm-ss.log from the local time, replacing any
        /// file-name-invalid character with '_'; the resolution is one second.
        /// </summary>
        private string GetSafeLogName() {
            var logName = DateTime.Now.ToString("MM_dd_yy-HH-mm-ss");

            logName = Path.GetInvalidFileNameChars()
                .Aggregate(logName, (current, invalidChar) => current.Replace(invalidChar, '_'));

            return logName + ".log";
        }
        
        /// <summary>
        /// Returns true once an attempt exits with code 0, and false when attempts run out; a token
        /// already cancelled on entry throws OperationCanceledException before anything is created.
        /// </summary>
        public async Task<bool> Build(
            string? unityLaunchPath, 
            string launchCode, 
            string projectPath, 
            CancellationToken token) {

            token.ThrowIfCancellationRequested();

            var logFilePath = Path.Combine(projectPath, "Logs");
            Directory.CreateDirectory(logFilePath);
            logFilePath = Path.Combine(logFilePath, "UnityLog.txt"); 
            // The path is quoted so that a project path containing spaces stays a single argument.
            launchCode = launchCode + " -logFile \"" + logFilePath + "\"";
            
            var buildLogFilePath = Path.Combine(projectPath, "BuildLogs");
            Directory.CreateDirectory(buildLogFilePath);
            
            // A timestamped name gives each Build call its own build log instead of appending to a
            // previous one.
            var buildLogName = GetSafeLogName();
            
            buildLogFilePath = Path.Combine(buildLogFilePath, buildLogName);
            
            launchCode = launchCode + " -buildLog \"" + buildLogFilePath + "\"";
            
            var retryCount = 0;
            var buildSuccess = false;

            EditorApplication.CallbackFunction? buildLogAction = default;
            EditorApplication.CallbackFunction? activityLogAction = default;
            Process? process = default;
            
            // Killing the process makes the pending WaitForExit return, so the loop can reach its
            // cancellation handling.
            token.Register(() => {
                if (process != null) {
                    if (token.IsCancellationRequested && !process.HasExited) {
                        process.Kill();
                    }
                }
            });
            
            
            try {
                while (retryCount < 3 && !buildSuccess) {
                    
                    try {
                        // Only a process left running by an attempt that threw before exit reaches
                        // here unexited; it is killed so that two builds never run at once.
                        if ( process is { HasExited: false } ) {
                            process.Kill();
                            process.Dispose();
                        }
                        
                        // If this throws, the catch below counts it as a failed attempt; its delay
                        // then rethrows the cancellation unless all three attempts are used up, in
                        // which case Build returns false.
                        token.ThrowIfCancellationRequested();
                        
                        BuildProcessManager.RemovePreviousBuildAttemptForPath(projectPath);
                        
                        process = new Process() {
                            StartInfo = new ProcessStartInfo() {
                                FileName = unityLaunchPath,
                                Arguments = launchCode,
                                CreateNoWindow = false,

                            },
                            EnableRaisingEvents = true
                        };
                        
                        process.Start();
                        
                        // Priority is raised only when the settings instance exists and asks for
                        // it, and never on macOS.
                        if (BuilderSettings.Instance != null && BuilderSettings.Instance.ThreadPriority) {
                            if (!RuntimeInformation.IsOSPlatform(OSPlatform.OSX)) {
                                process.PriorityClass = ProcessPriorityClass.AboveNormal;
                            }
                        }
                        
                        BuildProcessManager.WritePIDToPath(process.Id, projectPath);

                        ProcessLogMessage("Build Process Has Started");
                        
                        activityLogAction = () => {
                            try {
                                this.ActivityMonitoring(logFilePath);
                            }
                            catch (Exception e) {
                                Debug.LogError($"Error during log monitoring: {e.Message}");
                            }
                        };
                        
                        buildLogAction = () => {
                            try {
                                this.LogMonitoring(buildLogFilePath);
                            }
                            catch (Exception e) {
                                Debug.LogError($"Error during log monitoring: {e.Message}");
                            }
                        }; 
                        
                        EditorApplication.update -= activityLogAction;
                        EditorApplication.update -= buildLogAction;
                        // From here on, both monitors run on the editor's main thread on every
                        // editor update while the process runs.
                        EditorApplication.update += activityLogAction;
                        EditorApplication.update += buildLogAction;
                        
                        // Waiting on the thread pool keeps the editor's main thread free, so the
                        // update callbacks keep polling during the build.
                        await Task.Run(() => process.WaitForExit());

                        // Exit code 0 is the only success; for example, codes 1, 1, 0 succeed on
                        // the third attempt after two 10-second waits.
                        if (process.ExitCode == 0) {
                            buildSuccess = true;
                        }
                        else {
                            retryCount++;
                            ProcessLogMessage("Build Process Error: " + process.ExitCode);
                            if (retryCount < 3) {
                                // There is no wait after the third failure, since the loop ends at
                                // once.
                                await Task.Delay(TimeSpan.FromSeconds(10), token);
                            }
                        }
                    }
                    catch {
                        retryCount++;
                        if (retryCount < 3) {
                            await Task.Delay(TimeSpan.FromSeconds(10), token);
                        }
                    }
                }
            }
            finally {
                EditorApplication.update -= activityLogAction;
                EditorApplication.update -= buildLogAction;
                process?.Dispose();
                
                if (!buildSuccess) {
                    ProcessLogMessage("Build Process Failed");
                }
                
                // Cancellation is reported in addition to the failure message when the build did
                // not succeed.
                if (token.IsCancellationRequested) {
                    Debug.Log("Build Was Cancelled");
                    ProcessLogMessage("Build Process Cancelled");
                }
            }
            
            return buildSuccess;
        }

        private float MonitorLogForActivity(string logFilePath) {
            DateTime logLastWriteTime = File.GetLastWriteTime(logFilePath);
            
            // A write newer than the stored time marks the log as active and resets the idle count
            // to zero.
            if (logLastWriteTime > _lastLogUpdateTime) {
                _lastLogUpdateTime = logLastWriteTime;
                _secondsIdle = 0;
            }
            else {
                _secondsIdle += (float)(DateTime.Now - logLastWriteTime).TotalSeconds;
            }

            return _secondsIdle;
        }
        
        /// <summary>
        /// A missing file gives an empty list; on a read error, the error is logged and any lines
        /// read so far are returned.
        /// </summary>
        private List<string> GetNewLinesFromFile(string filePath) {
            List<string> newLines = new List<string>();
            if (!File.Exists(filePath)) return newLines;
            
            try {
                // FileShare.ReadWrite lets the log be opened while the build process is still
                // writing to it.
                using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)) {
                    // Nothing is read until the file grows past the stored offset.
                    if (fs.Length > _lastLogPosition) {
                        fs.Seek(_lastLogPosition, SeekOrigin.Begin);
                        using (StreamReader reader = new StreamReader(fs)) {
                            string? line;
                            while ((line = reader.ReadLine()) != null) {
                                newLines.Add(line);
                            }
                            // After reading to the end, the stream position is the file end, so
                            // the next poll starts exactly there.
                            _lastLogPosition = fs.Position;
                        }
                    }
                }
            }
            catch (Exception e) {
                Debug.Log("Log Error: " + e.Message);
            }
            
            return newLines;
        }



    }
}
