/*
 * Static helpers for async whole-file reads and writes, used by Cache for its JSON file. The byte
 * methods do the I/O and swallow every exception, turning failures into null or false and
 * optionally logging them. The string methods wrap them with UTF-8 conversion. Delete alone lets
 * exceptions reach the caller.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace Caffeine.Runtime.Caching
{
    public static class FileIO
    {
        /// <summary>
        /// Debug logging switch; while it is false, failures return silently.
        /// </summary>
        private static bool EnableDebug = false;

        /// <summary>
        /// Runs File.Delete on a worker thread, and its exceptions propagate through the awaited
        /// task.
        /// </summary>
        public static async Task DeleteFileAtPathAsync(string path)
        {
            await Task.Run(() => {
                File.Delete(path);
            });
        }

        public static async Task<byte[]> ReadDataFromPathAsync(string path, CancellationToken cancellationToken)
        {
            // A missing file yields null without opening anything.
            if (!File.Exists(path))
            {
                if(EnableDebug)
                    UnityEngine.Debug.Log($"Caffeine.FileIO.ReadDataFromPathAsync - Failed to read data from {path}, file does not exist.");
                return null; 
            }

            byte[] data;

            // Open the file
            try 
            {
                using (FileStream sourceStream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    // The buffer is sized from the stream length at open time and filled by a
                    // single ReadAsync call.
                    data = new byte[sourceStream.Length];
                    await sourceStream.ReadAsync(data, 0, data.Length, cancellationToken);
                }
            }
            catch(System.Exception e)
            {
                // Every failure, including cancellation of the read, ends here and returns null.
                if(EnableDebug)
                    UnityEngine.Debug.Log($"Caffeine.FileIO.ReadDataFromPathAsync - Failed to read data from {path}, {e}.");
                return null;
            }

            return data;
        }

        public static async Task<bool> WriteDataToPathAsync(byte[] data, string path, CancellationToken cancellationToken)
        {
            // Open the file
            try 
            {
                // Ensure directory path exists before writting file, if missing, create folders recursively
                Directory.CreateDirectory(Path.GetDirectoryName(path));

                // FileMode.Create truncates an existing file, and FileShare.None blocks other
                // openers while the write runs.
                using (FileStream sourceStream = File.Open(path, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    await sourceStream.WriteAsync(data, 0, data.Length, cancellationToken);
                    return true;
                }
            }
            catch (System.Exception e) 
            {
                if(EnableDebug)
                    UnityEngine.Debug.Log($"Caffeine.FileIO.WriteDataToPathAsync - Failed to write data to {path}, {e}.");
                return false;
            }
        }

        public static async Task<string> ReadStringFromPathAsync(string filePath, CancellationToken cancellationToken)
        {
            var data = await FileIO.ReadDataFromPathAsync(filePath, cancellationToken);
            // Returns null when data is null, for example when the file is missing or the read failed.
            if (data == null)
                return null;
            return UTF8Encoding.UTF8.GetString(data);
        }

        public static async Task<bool> WriteStringToPathAsync(string contents, string filePath, CancellationToken cancellationToken)
        {
            // GetBytes runs outside any try, so null contents throw to the caller instead of
            // returning false.
            byte[] data = UTF8Encoding.UTF8.GetBytes(contents);
            return await FileIO.WriteDataToPathAsync(data, filePath, cancellationToken);
        }
    }
}
