/*
 * Error for a cache file IO failure, code 1200, with a title and a message asking the user to
 * retry and contact an administrator if it persists.
 */
namespace Caffeine.Runtime.Core.Errors
{
    public class CacheFileIoError : Error
    {
        public override int Code { get; set; } = 1200;

        public override string Title { get; set; } = "Cache File IO Exception";

        public override string Description { get; set; } =
            "An error has occurred, please attempt your request again and contact a system administrator if the issue persists.";
    }
}
