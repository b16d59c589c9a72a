/*
 * Formats a byte count as text in binary units, where each step of ByteSizeUnit is a factor of
 * 1024.
 */
using System;
namespace Caffeine.Runtime.Transfers
{
    public class ByteSize
    {
        public enum ByteSizeUnit : int
        {
            B = 0,
            KB = 1,
            MB = 2,
            GB = 3,
            TB = 4,
            PB = 5,
            EB = 6,
            ZB = 7,
            YB = 8
        }

		public long Bytes;        
		public string AsBytes => ToSize(ByteSizeUnit.B);
		public string AsKiloBytes => ToSize(ByteSizeUnit.KB);
		public string AsMegaBytes => ToSize(ByteSizeUnit.MB);
		public string AsGigaBytes => ToSize(ByteSizeUnit.GB);
		public string AsTeraBytes => ToSize(ByteSizeUnit.TB);
		public string AsPetaBytes => ToSize(ByteSizeUnit.PB);
		public string AsExaBytes => ToSize(ByteSizeUnit.EB);
		public string AsZettaBytes => ToSize(ByteSizeUnit.ZB);
		public string AsYottaBytes => ToSize(ByteSizeUnit.YB);

		public ByteSize(long bytesPerSecond)
        {
            Bytes = bytesPerSecond;
        }
        public string ToSize(ByteSizeUnit unit)
        {
            // Divides by 1024 raised to the unit's number and keeps two decimals, so 1536 bytes as
            // KB gives "1.50 KB".
            return (Bytes / Math.Pow(1024, (long)unit)).ToString("0.00") + " " + unit.ToString();
        }
        public string PrettySize()
        {
            int order = 0;

            decimal size = Bytes;

            // Climbs a unit while the next size rounds to at least 1, so 1000 bytes shows as "0.98
            // KB" and 0 bytes stays "0.00 B".
            while (Math.Round(size / 1024) >= 1)
            {
                size /= 1024;
                order++;
            }

            ByteSizeUnit unit = (ByteSizeUnit)order;

            return ToSize(unit);
        }
    }
}
