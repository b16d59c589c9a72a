/*
 * Times one transfer span. TransferRate is bytes per second over Duration, so 2048 bytes in 2 s
 * gives 1024.
 */
using System;

namespace Caffeine.Runtime.Transfers
{
    public class DataPoint
    {
        public DateTime EndDateTime;
        public DateTime StartDateTime;
        public long BytesTransferred;

        public ByteSize TransferRate => new ByteSize((long)Math.Max(0, BytesTransferred / Duration.TotalSeconds));
        public TimeSpan Duration => EndDateTime - StartDateTime;
    }
}
