using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Caffeine.Runtime.Transfers
{
    public static class HttpClientExtensions
    {
        /// <summary>
        /// Copies the response body of url into destination, reporting each read's byte count.
        /// </summary>
        public static async Task DownloadAsync(this HttpClient client, string url, Stream destination, IProgress<StreamProgress> progress, CancellationToken cancellationToken)
        {
            // With ResponseHeadersRead the body streams through the buffer and is never held whole
            // in memory.
            using var response = await client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, cancellationToken);
            response.EnsureSuccessStatusCode();
            await using var source = await response.Content.ReadAsStreamAsync(cancellationToken);
            // 81920 bytes stays under the 85,000-byte large object heap threshold.
            var buffer = new byte[81920];
            int read;
            while ((read = await source.ReadAsync(buffer, 0, buffer.Length, cancellationToken)) > 0)
            {
                await destination.WriteAsync(buffer, 0, read, cancellationToken);
                // Each report carries this read's byte count, not a running total, so the receiver
                // must sum them.
                progress?.Report(new StreamProgress(read));
            }
        }
    }
}
