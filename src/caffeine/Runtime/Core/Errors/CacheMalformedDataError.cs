/*
 * Error for malformed cache data, code 1201, with a title and a message asking the user to retry
 * and contact an administrator if it persists.
 */
namespace Caffeine.Runtime.Core.Errors
{
    public class CacheMalformedDataError : Error
    {
        public override int Code { get; set; } = 1201;

        public override string Title { get; set; } = "Malformed Cache Data";

        public override string Description { get; set; } =
            "An error has occurred, please attempt your request again and contact a system administrator if the issue persists.";
    }
}
