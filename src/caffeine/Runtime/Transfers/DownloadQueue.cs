/*
 * Runs queued downloads one at a time, always taking the first in the list. Each download's resume
 * token is kept in a file named filePath + "_token". Run starts or continues the head download
 * depending on whether that file holds a token, and the Error and Complete handlers it attaches
 * call Run again to move the queue on. IsRunning stops Run from starting a second concurrent pass.
 * Attempts counts tries on the current head until MaxRetries, after which that download is
 * dropped.
 */
using Caffeine.Runtime.Caching;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;

namespace Caffeine.Runtime.Transfers
{
    public class DownloadQueue
    {
        /// <summary>
        /// Static, so token file writes and deletes are serialized across every queue, not just
        /// this one.
        /// </summary>
        private static readonly SemaphoreSlim tokenSemaphore = new SemaphoreSlim(1, 1);
        public bool IsRunning = false;
        public int Attempts = 0;
        public int MaxRetries = 3;
        public List<Download> Downloads = new List<Download>();

        public void Clear()
        {
            Debug.Log($"DownloadQueue ({this.Downloads.Count}) Clear.");

            // Completed downloads are left alone. A failure to cancel one is logged and the rest
            // are still cancelled.
            foreach (Download download in this.Downloads.Where(download => !download.IsComplete))
            {
                try
                {
                    download.Cancel();
                }
                catch (Exception exception)
                {
                    Debug.Log($"Error cancelling thumbnail download. Error = {exception}");
                }
            }

            this.Downloads.Clear();
            this.Stop();
        }

        public void Add(Download download)
        {
            Debug.Log($"DownloadQueue ({this.Downloads.Count}) Add {download.filePath}.");

            this.Downloads.Add(download);
        }

        public void Remove(Download download)
        {
            Debug.Log($"DownloadQueue ({this.Downloads.Count}) Remove {download.filePath}.");

            this.Downloads.Remove(download);
        }

        public void Start()
        {
            Debug.Log($"DownloadQueue ({this.Downloads.Count}) Start.");

            if (this.IsRunning)
            {
                Debug.Log($"DownloadQueue ({this.Downloads.Count}) Already running, returning.");
                return;
            }

            this.Run();
        }

        /// <summary>
        /// Stop only resets Attempts and IsRunning and does not touch any Download, so a later
        /// Start or event handler can run the queue again.
        /// </summary>
        public void Stop()
        {
            Debug.Log($"DownloadQueue ({this.Downloads.Count}) Stop.");

            if (!this.IsRunning)
            {
                Debug.Log($"DownloadQueue ({this.Downloads.Count}) Not running, returning.");
                return;
            }

            this.Attempts = 0;
            this.IsRunning = false;
        }

        /// <summary>
        /// async void means callers cannot await it, so failures are caught inside. The catch logs
        /// and clears IsRunning but does not call Run again, leaving the queue idle until Start.
        /// </summary>
        private async void Run()
        {
            if (this.IsRunning)
            {
                Debug.Log($"DownloadQueue ({this.Downloads.Count}) Already running, returning.");
                return;
            }

            this.IsRunning = true;

            if (this.Downloads.Count == 0)
            {
                Debug.Log($"DownloadQueue ({this.Downloads.Count}) No downloads left, returning.");
                this.IsRunning = false;
                return;
            }

            try
            {
                this.Attempts++;

                var download = this.Downloads.First();

                Debug.Log($"DownloadQueue ({this.Downloads.Count}) Starting Download Attempt {this.Attempts} of {this.MaxRetries} {download.filePath}.");

                string tempResumeTokenPath = download.filePath + "_token";

                // Handlers are attached only on the first attempt, so retries of the same Download
                // do not subscribe them again and trigger Run twice per event.
                if (this.Attempts == 1)
                {
                    download.Error += async () =>
                    {
                        Debug.Log($"DownloadQueue ({this.Downloads.Count}) Download Failed {download.filePath}.");

                        // With MaxRetries 3, the first two failures retry the same download and
                        // the third drops it along with its token file.
                        if (this.Attempts >= this.MaxRetries)
                        {
                            Debug.Log($"DownloadQueue ({this.Downloads.Count}) Max Retries Reached.");

                            // Delete resume token
                            if (File.Exists(tempResumeTokenPath))
                            {
                                await tokenSemaphore.WaitAsync();

                                try
                                {
                                    File.Delete(tempResumeTokenPath);
                                }
                                finally
                                {
                                    tokenSemaphore.Release();
                                }
                            }

                            this.Downloads.Remove(download);
                            this.Attempts = 0;
                        }
                        else
                        {
                            Debug.Log($"DownloadQueue ({this.Downloads.Count}) Retrying.");
                        }

                        // IsRunning is cleared before Run is called, since Run returns at once
                        // while it is set.
                        this.IsRunning = false;
                        this.Run();
                    };

                    download.Complete += async () =>
                    {
                        Debug.Log($"DownloadQueue ({this.Downloads.Count}) - Download Complete {download.filePath}.");

                        // Delete resume token
                        if (File.Exists(tempResumeTokenPath))
                        {
                            await tokenSemaphore.WaitAsync();

                            try
                            {
                                File.Delete(tempResumeTokenPath);
                            }
                            finally
                            {
                                tokenSemaphore.Release();
                            }
                        }

                        // Removing the finished head lets the next Run pick up the following
                        // download.
                        this.Downloads.Remove(download);
                        this.IsRunning = false;
                        this.Attempts = 0;

                        this.Run();
                    };
                }

                string resumeToken = "";

                // A non-empty token file means an earlier try left resume data, so the download
                // continues from it instead of starting over.
                if(File.Exists(tempResumeTokenPath))
                {
                    resumeToken = File.ReadAllText(tempResumeTokenPath);
                }

                if (string.IsNullOrEmpty(resumeToken))
                {
                    await download.Start(async (string transferToken) =>
                    {
                        // Writes are skipped once the download is cancelled or stopped, so a late
                        // timer tick or part does not rewrite the token after that point.
                        if (download.IsCancelled || download.IsStopped)
                        {
                            return;
                        }

                        // The semaphore keeps callback writes from the timer and several parts
                        // from overlapping on the token file.
                        await tokenSemaphore.WaitAsync();

                        try
                        {
                            await FileIO.WriteStringToPathAsync(transferToken, tempResumeTokenPath, CancellationToken.None);
                        }
                        finally
                        {
                            tokenSemaphore.Release();
                        }
                    });
                }
                else
                {
                    await download.Continue(resumeToken, async (string transferToken) =>
                    {
                        if (!download.IsCancelled && !download.IsStopped)
                        {
                            await tokenSemaphore.WaitAsync();

                            try
                            {
                                await FileIO.WriteStringToPathAsync(transferToken, tempResumeTokenPath, CancellationToken.None);
                            }
                            finally
                            {
                                tokenSemaphore.Release();
                            }
                        }
                    });
                }
            }
            catch (Exception e)
            {
                Debug.Log("Error downloading Content asset due to " + e);
                this.IsRunning = false;
            }
        }
    }
}
