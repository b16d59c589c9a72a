/*
 * Extension methods that turn a DateTime into whole Unix seconds or into a lower-case round-trip
 * string with colons replaced by underscores.
 */
using System;

namespace caffeine
{
    static public class DateUtilities
    {
        public static long ToUnixTime(this DateTime dateTime ) {
            // Subtracts the epoch without converting the input's Kind, and the cast truncates
            // fractional seconds.
            return (long)(dateTime - new DateTime(1970, 1, 1)).TotalSeconds;
        }

        public static string AWSSafeDateString (this DateTime dateTime ) {
            return dateTime.ToString("o").ToLower().Replace(":", "_");
        }
    } // class
} // namespace
