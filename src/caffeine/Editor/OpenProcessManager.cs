/*
 * Opens an existing builder project in a separate Unity editor process, retrying up to three times
 * until it exits with code 0. It uses the same PID file as the other process managers: the new PID
 * goes to Temporary/PID.txt through BuildProcessManager.WritePIDToPath, and the cleanup before
 * each attempt ends the process found there.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.IO;
using Caffeine.Editor.Management;

namespace Caffeine.Editor
{
    public static class OpenProcessManager
    {
        private static int? GetExistingProcessPIDForPath(string path)
        {
            return string.IsNullOrEmpty(path) ? null : GetPIDIntFromFile(Path.Combine(path, "Temporary", "PID.txt"));
        }

        private static int? GetPIDIntFromFile(string filePath)
        {
            if (!File.Exists(filePath))
                return null;

            string pidString = File.ReadAllText(filePath).Trim();

            if (int.TryParse(pidString, out int pid))
            {
                return pid;
            }

            return null;
        }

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
        /// Unlike the create and build cleanups, only the Temporary folder is cleared, so Assets
        /// and Temp survive between attempts. The PID is read first because PID.txt lives in that
        /// folder.
        /// </summary>
        public static void RemovePreviousOpenAttemptForPath(string projectPath)
        {
            if (string.IsNullOrEmpty(projectPath)) return;

            int? existingPID = GetExistingProcessPIDForPath(projectPath);

            if (existingPID != null)
            {
                TryCloseProcessByPID(existingPID);
            }

            string tempFolderPath = Path.Combine(projectPath, "Temporary");
            FileAndDirectoryUtilities.RemoveAllFilesAndDirectoriesInPath(tempFolderPath);
        }

        /// <summary>
        /// Windowed processes get 5000 ms after CloseMainWindow before being killed; any error,
        /// such as an unknown PID, is ignored.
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
        /// Non-zero exits and exceptions both count as failed attempts, with a 10 s pause before
        /// each retry. After the third failure it returns false, so the worst case adds 20 s of
        /// waiting on top of three editor runs.
        /// </summary>
        public static async Task<bool> OpenForVRCheckBuilderProject(string unityLaunchPath, string launchCode, string projectPath)
        {
            string logFilePath = Path.Combine(projectPath, "Logs");
            Directory.CreateDirectory(logFilePath);
            logFilePath = Path.Combine(logFilePath, "UnityLog.txt");
            // The log path is appended once, quoted so spaces survive, and reused by every
            // attempt.
            launchCode += " -logFile \"" + logFilePath + "\"";

            int retryCount = 0;
            bool openSuccess = false;

            while (retryCount < 3 && !openSuccess)
            {
                try
                {
                    RemovePreviousOpenAttemptForPath(projectPath);

                    using (Process process = new())
                    {
                        process.StartInfo.FileName = unityLaunchPath;
                        process.StartInfo.Arguments = launchCode;
                        process.StartInfo.CreateNoWindow = false;

                        process.Start();
                        process.EnableRaisingEvents = true;

                        BuildProcessManager.WritePIDToPath(process.Id, projectPath);

                        // Waiting on a thread pool thread keeps the calling thread free until the
                        // editor exits.
                        await Task.Run(() => process.WaitForExit());

                        if (process.ExitCode == 0)
                        {
                            openSuccess = true;
                        }
                        else
                        {
                            retryCount++;

                            if(retryCount < 3)
                            {
                                await Task.Delay(TimeSpan.FromSeconds(10));
                            }
                        }
                    }
                }
                catch
                {
                    retryCount++;

                    if(retryCount < 3)
                    {
                        await Task.Delay(TimeSpan.FromSeconds(10));
                    }
                }
            }
            
            return openSuccess;
        }
    }
}
