namespace Caffeine.Runtime.Transfers
{
    /// <summary>
    /// Bytes moved by one read of a transfer stream, reported as a delta.
    /// </summary>
    public class StreamProgress
    {
        public StreamProgress(long bytesTransferred)
        {
            BytesTransferred = bytesTransferred;
        }

        public long BytesTransferred { get; }
    }
}
