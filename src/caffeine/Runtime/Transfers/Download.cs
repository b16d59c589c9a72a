/*
 * Downloads one URL to a local file in byte-range parts fetched in parallel. A DownloadToken
 * records each part's offset, size, progress and completion so an interrupted download can be
 * resumed. Start reads the content length, lays out the parts and creates the file, while Continue
 * rebuilds the token from its JSON. Both then call ProcessParts in passes until every part is
 * complete or the retry limit is passed, and ProcessParts runs SendRequest for each unfinished
 * part. The token is serialized to JSON and handed to the caller's callback after each finished
 * part and every 100 ms.
 */
using Caffeine.Runtime.Caching;
using Newtonsoft.Json;
using Sirenix.OdinInspector;
using Sirenix.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using UnityEngine;
namespace Caffeine.Runtime.Transfers
{
    public class Download : TransferBase
    {
        /// <summary>
        /// Set by Start or Continue. GetProgress logs an error and returns 0 while it is still
        /// null.
        /// </summary>
        private DownloadToken downloadToken;

        public Download(string url, string filePath) : base(url, filePath)
        {
        }

        public Download(string url, string filePath, long chunkSize, int maxRetries, int maxConcurrentConnections) : base(url, filePath, maxRetries, maxConcurrentConnections)
        {
            this.chunkSizeDownload = chunkSize;
        }

        public async Task Start(Action<string> tokenAction)
        {
            this.TokenUpdate = tokenAction;
            this.error = false;
            this.totalRetries = 0;

            // Any partial file from an earlier run is removed, since a fresh token starts every
            // part at byte 0.
            this.DeleteFile();

            this.downloadToken = await this.CreateDownloadToken();

            // A zero size also results when the server sends no Content-Length, and the download
            // then stops before any part is fetched.
            if(this.downloadToken.Size == 0)
            {
                Debug.LogError("Transfer token size is zero.");
                this.Error?.Invoke();
                return;
            }

            this.Started?.Invoke();

            // A pass that leaves parts unfinished counts as a retry, so with maxRetries 2 the loop
            // runs at most 3 passes (totalRetries 0, 1, 2).
            while (!this.downloadToken.Complete() && !(this.totalRetries > this.maxRetries))
            {
                await ProcessParts(downloadToken, tokenAction);

                if (!this.downloadToken.Complete())
                {
                    this.totalRetries++;
                }
            }

            // Reaching this point incomplete means the retry limit ran out. Cleanup then raises
            // Error unless the download was stopped or cancelled.
            if (!this.downloadToken.Complete())
            {
                this.error = true;
            }

            this.Cleanup();
            this.CallActions();
        }

        public async Task Continue(string token, Action<string> tokenAction)
        {
            this.TokenUpdate = tokenAction;
            this.error = false;
            this.totalRetries = 0;
            // Clearing stop lets ProcessParts run again after a stop. The count is raised before
            // each pass, which still allows maxRetries + 1 passes.
            this.stop = false;

            this.downloadToken = JsonConvert.DeserializeObject<DownloadToken>(token);

            if (this.downloadToken.Size == 0)
            {
                Debug.LogError("Transfer token size is zero.");
                this.Error?.Invoke();
                return;
            }

            this.Started?.Invoke();

            // Progress resumes from the bytes already recorded per part in the token rather than
            // from zero.
            this.bytesTransferred = this.downloadToken.Parts.Sum(i => i.bytesTransferred);
            this.Statistics.StartDateTime = DateTime.Now;
            this.Statistics.ExpectedBytes = this.downloadToken.Size;
            this.Statistics.BytesTransferredTotal = this.bytesTransferred;

            while (!this.downloadToken.Complete() && !(this.totalRetries > this.maxRetries))
            {
                this.totalRetries++;

                await ProcessParts(downloadToken, tokenAction);
            }

            if (!this.downloadToken.Complete())
            {
                this.error = true;
            }

            this.Cleanup();
            this.CallActions();
        }

        /// <summary>
        /// Returns a percentage of the token's Size, so 250 of 1000 bytes gives 25.0. Invalid
        /// states log and return 0, or 100 when more than Size arrived.
        /// </summary>
        public double GetProgress()
        {
            if (this.downloadToken == null)
            {
                Debug.LogError("Download -> GetProgress() -> Transfer token is null.");
                return 0.0;
            }

            if (this.downloadToken.Size == 0)
            {
                Debug.LogError("Download -> GetProgress() -> Transfer token size is zero.");
                return 0.0;
            }

            if(this.bytesTransferred == 0)
            {
                return 0.0;
            }

            if(bytesTransferred < 0)
            {
                Debug.LogError("Download -> GetProgress() -> Negative progress detected.");
                return 0.0;
            }

            if(bytesTransferred > this.downloadToken.Size)
            {
                Debug.LogError(string.Format("Download -> GetProgress() -> {0} more bytes transferred than expected ({1}/{2}).", bytesTransferred - this.downloadToken.Size, bytesTransferred, this.downloadToken.Size));
                return 100.0;
            }

            return (100.0 * this.bytesTransferred / this.downloadToken.Size);
        }

        /// <summary>
        /// Records the end time first, then handles the outcome. A stop leaves the file and raises
        /// nothing, a cancel deletes the partial file, and an error raises Error.
        /// </summary>
        void Cleanup()
        {
            this.Statistics.EndDateTime = System.DateTime.Now;

            if (this.stop)
            {
                return;
            }

            if (this.cancel)
            {
                this.DeleteFile();
            }
            else if (this.error)
            {
                this.Error?.Invoke();
            }
        }

        private async Task<DownloadToken> CreateDownloadToken()
        {
            HttpClient client = new HttpClient();

            // Only the headers are read here, to learn the content length; the body is fetched
            // later part by part.
            HttpResponseMessage response = await client.GetAsync(this.url, HttpCompletionOption.ResponseHeadersRead, this.cancellationTokenSource.Token);

            response.EnsureSuccessStatusCode(); // Throws if not 2xx

            long contentLength = response.Content.Headers.ContentLength.GetValueOrDefault();
            // Each part's range covers chunkSize + 1 bytes, so the parts are counted for that
            // spacing, rounded up: 10 bytes in 4-byte chunks gives 2 parts (bytes 0-4 and 5-9).
            long chunks = (contentLength / (this.chunkSizeDownload + 1)) + (contentLength % (this.chunkSizeDownload + 1) == 0 ? 0 : 1);

            DownloadTokenPart[] parts = new DownloadTokenPart[chunks];
            for (int i = 0; i < parts.Length; i++)
            {
                // Each part starts where the previous part's chunkSize + 1 bytes end.
                long start = i * (this.chunkSizeDownload + 1);
                // Every part but the last gets chunkSize, and the last gets what remains, so 11
                // bytes with chunkSize 4 gives parts at 0, 5 and 10 sized 4, 4 and 1.
                parts[i] = new DownloadTokenPart() { start = start, size = start + this.chunkSizeDownload < contentLength ? this.chunkSizeDownload : contentLength - start, complete = false };
            }

            DownloadToken token = new DownloadToken() { Parts = parts, Size = contentLength, Url = this.url };

            this.Statistics.StartDateTime = System.DateTime.Now;
            this.Statistics.ExpectedBytes = token.Size;

            // File.Create makes or truncates the target file so each part can later open it and
            // seek to its own offset.
            FileStream fileStream = File.Create(this.filePath);
            fileStream.Seek(contentLength, SeekOrigin.Begin);
            fileStream.Close();

            return token;
        }

        private async Task ProcessParts(DownloadToken downloadToken, Action<string> tokenAction)
        {
            // The timer pushes progress and the serialized token through TokenUpdate while parts
            // run, so resume data stays current during a long part. It skips this after an error,
            // stop or cancel.
            System.Timers.Timer timer = new System.Timers.Timer(100);
            timer.Elapsed += (sender, e) =>
            {
                if (this.error || this.stop)
                {
                    return;
                }
                if (this.cancel)
                {
                    return;
                }

                this.Progress?.Invoke(this, GetProgress());

                string serialized = JsonConvert.SerializeObject(downloadToken);
                this.TokenUpdate?.Invoke(serialized);
            };

            //Progress Event should only fire every 100ms
            timer.Enabled = true;
            // Parallel.ForEach blocks its caller, so it runs inside Task.Run and this method can
            // be awaited.
            await Task.Run(() =>
            {
                this.Statistics.Start();

                Parallel.ForEach(
                    downloadToken.Parts,
                    ParallelOptions,
                    (part, state) =>
                    {
                        if (this.error || this.stop)
                        {
                            state.Break();
                        }
                        if (this.cancel)
                        {
                            state.Break();
                        }

                        // Parts finished in an earlier pass or session are skipped, so retries and
                        // resumes fetch only what is missing.
                        if (part.complete)
                        {
                            return;
                        }

                        // Each body waits synchronously for its part. A false result leaves the
                        // part incomplete for the next pass.
                        var response = SendRequest(part).Result;

                        if (response)
                        {
                            if (this.error || this.stop)
                            {
                                return;

                            }
                            if (this.cancel)
                            {
                                return;
                            }

                            // A part is marked complete only after a successful request with no
                            // stop, cancel or error meanwhile. The token is then sent to the
                            // caller.
                            part.complete = true;

                            string serialized = JsonConvert.SerializeObject(downloadToken);

                            tokenAction?.Invoke(serialized);

                            this.Progress?.Invoke(this, GetProgress());
                        }
                    });
            });

            timer.Enabled = false;

            this.Statistics.Stop();
        }


        /// <summary>
        /// Fetches one part into its place in the file and returns false on any exception, so the
        /// part is retried later.
        /// </summary>
        private async Task<bool> SendRequest(DownloadTokenPart part)
        {
            try
            {
                // Resumes within the part. With start 5, 2 bytes already written and chunkSize 4,
                // the request covers bytes 7 to 9, since the HTTP Range end is inclusive.
                long start = part.start + part.bytesTransferred;
                long size = this.chunkSizeDownload - part.bytesTransferred;

                using HttpClient client = new HttpClient();
                client.DefaultRequestHeaders.Range = new RangeHeaderValue(start, start + size);

                // FileShare.ReadWrite lets the parallel parts each hold their own stream on the
                // same file at once.
                await using FileStream fileStream = new FileStream(this.filePath, FileMode.OpenOrCreate, FileAccess.Write, FileShare.ReadWrite, 4096, true);

                // Seek to start position
                fileStream.Seek(start, SeekOrigin.Begin);

                var progress = new Progress<StreamProgress>(streamProgress =>
                {
                    // Each report is added as a delta to the part, the download and the
                    // statistics. Parts run on several threads, so every add is atomic.
                    Interlocked.Add(ref part.bytesTransferred, streamProgress.BytesTransferred);

                    Interlocked.Add(ref this.bytesTransferred, streamProgress.BytesTransferred);
                    Interlocked.Add(ref this.Statistics.BytesTransferred, streamProgress.BytesTransferred);
                    Interlocked.Add(ref this.Statistics.BytesTransferredTotal, streamProgress.BytesTransferred);
                });

                await client.DownloadAsync(this.url, fileStream, progress, this.cancellationTokenSource.Token);

                return true;
            }
            catch (Exception ex)
            {
                Debug.Log(string.Format("Download - Failed with exception {0}.", ex));

                return false;
            }
        }
    }
}
