/*
 * Catch-all Error subtype whose code 1000 lies outside the HTTP status range, with a
 * retry-then-contact-administrator message.
 */
namespace Caffeine.Runtime.Core.Errors
{
    public class UnknownError
        : Error
    {
        public override int Code { get; set; } = 1000;

        public override string Title { get; set; } = "Unknown Error";

        public override string Description { get; set; } = "An unknown error has occurred, please attempt your request again and contact a system administrator if the issue persists.";
    }
}
