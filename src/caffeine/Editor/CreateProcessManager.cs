/*
 * Creates a builder project by launching a Unity editor process, retrying when it fails. Each
 * attempt first runs RemovePreviousCreateAttemptForPath, which reads the PID an earlier attempt
 * stored in Temporary/PID.txt, ends that process and clears generated folders. The new process's
 * PID is stored through BuildProcessManager.WritePIDToPath, so the next attempt or cleanup can
 * find it.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.IO;
using Caffeine.Editor.Management;

namespace Caffeine.Editor
{
    public static class CreateProcessManager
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

        /// <summary>
        /// Writes the same PID file as BuildProcessManager.WritePIDToPath, which is the one
        /// CreateBuilderProject calls.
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
        /// The PID must be read before Temporary, which holds PID.txt, is cleared below.
        /// </summary>
        public static void RemovePreviousCreateAttemptForPath(string projectPath)
        {
            if (string.IsNullOrEmpty(projectPath)) return;

            int? existingPID = GetExistingProcessPIDForPath(projectPath);

            if (existingPID != null)
            {
                TryCloseProcessByPID(existingPID);
            }

            string logsFolderPath = Path.Combine(projectPath, "BuildLogs");
            FileAndDirectoryUtilities.RemoveAllFilesInDirectoryPath(logsFolderPath);

            string tempFolderPath = Path.Combine(projectPath, "Temp");
            FileAndDirectoryUtilities.RemoveAllFilesAndDirectoriesInPath(tempFolderPath);

            string assetFolderPath = Path.Combine(projectPath, "Assets");
            FileAndDirectoryUtilities.RemoveAllFilesAndDirectoriesInPath(assetFolderPath);
            
            string temporaryFolderPath = Path.Combine(projectPath, "Temporary");
            FileAndDirectoryUtilities.RemoveAllFilesAndDirectoriesInPath(temporaryFolderPath);
        }

        /// <summary>
        /// Windowed processes get 5000 ms after CloseMainWindow before being killed; every error,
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
        /// Returns true once the editor process exits with code 0, trying at most 3 times. A failed
        /// attempt, from a non-zero exit code or from an exception such as a launch failure, waits
        /// 10 s before the next try, but not after the third. Example: exit codes 1, 1, 0 succeed
        /// on the third attempt after 20 s of waiting; three failures return false. projectPath
        /// must be non-null because the log folder is created before the loop.
        /// </summary>
        public static async Task<bool> CreateBuilderProject(string unityLaunchPath, string launchCode, string projectPath)
        {
            string logFilePath = Path.Combine(projectPath, "Logs");
            Directory.CreateDirectory(logFilePath);
            logFilePath = Path.Combine(logFilePath, "UnityLog.txt");
            // Appended once before the loop, in quotes, so every retry logs to the same
            // projectPath/Logs/UnityLog.txt.
            launchCode += " -logFile \"" + logFilePath + "\"";

            int retryCount = 0;
            bool createSuccess = false;

            while (retryCount < 3 && !createSuccess)
            {
                try
                {
                    RemovePreviousCreateAttemptForPath(projectPath);

                    using (Process process = new())
                    {
                        process.StartInfo.FileName = unityLaunchPath;
                        process.StartInfo.Arguments = launchCode;
                        process.StartInfo.CreateNoWindow = false;

                        process.Start();
                        process.EnableRaisingEvents = true;

                        BuildProcessManager.WritePIDToPath(process.Id, projectPath);

                        // WaitForExit runs on a thread pool thread so the caller's thread is not
                        // blocked while the editor runs.
                        await Task.Run(() => process.WaitForExit());

                        if (process.ExitCode == 0)
                        {
                            createSuccess = true;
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
            
            return createSuccess;
        }
    }
}
