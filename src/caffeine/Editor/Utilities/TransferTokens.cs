/*
 * Stores a token for each file as a text file beside it, named by appending "_token~" to the
 * file's path. Reads and deletes use no lock. Saves made through SaveTransferToken wait on one
 * shared semaphore, so they run one at a time.
 */
using Caffeine.Runtime.Caching;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace Caffeine.Editor.Utilities
{
    public static class TransferTokens
    {
        private static readonly SemaphoreSlim TokenSemaphore = new SemaphoreSlim(1, 1);

        public static string GetTransferToken(string filePath)
        {
            string tokenPath = GetTransferTokenPath(filePath);
            try
            {
                // Any read failure, including a missing token file, comes back as null instead of
                // an exception.
                return File.ReadAllText(tokenPath);
            }
            catch
            {
                return null;
            }

        }

        public static string GetTransferTokenPath(string filePath)
        {
            // Example: "a/b.json" gives "a/b.json_token~".
            return filePath + "_token~";
        }

        public static void DeleteTransferToken(string filePath)
        {
            string tokenPath = GetTransferTokenPath(filePath);
            if (File.Exists(tokenPath))
            {
                File.Delete(tokenPath);
            }
        }

        public static async Task SaveTransferToken(string token, string filePath)
        {
            string tokenPath = GetTransferTokenPath(filePath);
            await TokenSemaphore.WaitAsync();
            try
            {
                await FileIO.WriteStringToPathAsync(token, tokenPath, CancellationToken.None);
            }
            catch (Exception tokenWriteException)
            {
                Debug.Log($"Transfer token failed to save with exception: {tokenWriteException}");
                // Logs the failure, then rethrows it as a plain Exception carrying the original's
                // text. The finally block still releases the semaphore, so later saves are not
                // blocked.
                throw new Exception($"Failed to save transfer token with exception {tokenWriteException}.");
            }
            finally
            {
                TokenSemaphore.Release();
            }
        }
    }
}
