/*
 * Error subtype for HTTP 404; its settable properties default to a resource-not-found message.
 */
namespace Caffeine.Runtime.Core.Errors
{
    public class HttpNotFoundError
        : Error
    {
        public override int Code { get; set; } = 404;

        public override string Title { get; set; } = "Not Found";

        public override string Description { get; set; } = "The requested resource could not be found.";
    }
}
