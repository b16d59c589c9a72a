using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Caffeine.Runtime.Transfers
{
    /// <summary>
    /// State shared by Download and Upload: the target, retry and connection limits, the stop,
    /// cancel and error flags, the byte counts and the events raised when a transfer ends.
    /// </summary>
    public abstract class TransferBase
    {
        public const long DefaultChunkSize = 5 * 1024 * 1024;

        protected readonly string url;
        public readonly string filePath;
        protected long chunkSizeDownload = DefaultChunkSize;
        protected readonly int maxRetries;
        protected int totalRetries;
        protected bool error;
        protected bool stop;
        protected bool cancel;
        protected Action<string> TokenUpdate;
        protected readonly CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();

        public long bytesTransferred;
        public TransferStatistics Statistics { get; } = new TransferStatistics();
        public ParallelOptions ParallelOptions { get; }

        public Action Started;
        public Action Complete;
        public Action Error;
        public Action<TransferBase, double> Progress;

        public bool IsCancelled => cancel;
        public bool IsStopped => stop;
        public bool IsComplete { get; private set; }

        protected TransferBase(string url, string filePath, int maxRetries = 3, int maxConcurrentConnections = 4)
        {
            this.url = url;
            this.filePath = filePath;
            this.maxRetries = maxRetries;
            ParallelOptions = new ParallelOptions { MaxDegreeOfParallelism = maxConcurrentConnections, CancellationToken = cancellationTokenSource.Token };
        }

        /// <summary>
        /// Stops the transfer and keeps what it wrote, so it can be continued from its token.
        /// </summary>
        public void Stop()
        {
            stop = true;
            cancellationTokenSource.Cancel();
        }

        public void Cancel()
        {
            cancel = true;
            cancellationTokenSource.Cancel();
        }

        protected void DeleteFile()
        {
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }
        }

        /// <summary>
        /// Raises Complete after a transfer that was neither stopped, cancelled nor failed.
        /// </summary>
        protected void CallActions()
        {
            if (!stop && !cancel && !error)
            {
                IsComplete = true;
                Complete?.Invoke();
            }
        }
    }

    public class TransferStatistics : DataPoint
    {
        public long ExpectedBytes;
        public long BytesTransferredTotal;

        public void Start()
        {
            StartDateTime = DateTime.Now;
        }

        public void Stop()
        {
            EndDateTime = DateTime.Now;
        }

        public string PrettyFormattedDetails()
        {
            var seconds = Math.Max(((EndDateTime > StartDateTime ? EndDateTime : DateTime.Now) - StartDateTime).TotalSeconds, 0.001);
            return $"{new ByteSize(BytesTransferredTotal).PrettySize()} of {new ByteSize(ExpectedBytes).PrettySize()} at {new ByteSize((long)(BytesTransferred / seconds)).PrettySize()}/s";
        }
    }
}
