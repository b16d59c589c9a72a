/*
 * Error for a failed cache content provider refresh, code 1300, with a message asking the user to
 * retry and contact an administrator if it persists.
 */
namespace Caffeine.Runtime.Core.Errors
{
    public class CacheContentProviderRefreshFailedError : Error
    {
        public override int Code { get; set; } = 1300;

        public override string Title { get; set; } = "Cache Content Provider Refresh Failed";

        public override string Description { get; set; } =
            "An error has occurred, please attempt your request again and contact a system administrator if the issue persists.";
    }
}
