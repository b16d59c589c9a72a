/*
 * Error for malformed cache JSON, code 1202, with a title and a message asking the user to retry
 * and contact an administrator if it persists.
 */
namespace Caffeine.Runtime.Core.Errors
{
    public class CacheMalformedJsonError : Error
    {
        public override int Code { get; set; } = 1202;

        public override string Title { get; set; } = "Malformed Cache JSON";

        public override string Description { get; set; } =
            "An error has occurred, please attempt your request again and contact a system administrator if the issue persists.";
    }
}
