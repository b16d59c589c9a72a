/*
 * Error for a failed cache write, code 1205, with a title and a message asking the user to retry
 * and contact an administrator if it persists.
 */
namespace Caffeine.Runtime.Core.Errors
{
    public class CacheWriteError : Error
    {
        public override int Code { get; set; } = 1205;

        public override string Title { get; set; } = "Unable to write to cache";

        public override string Description { get; set; } =
            "An error has occurred, please attempt your request again and contact a system administrator if the issue persists.";
    }
}
