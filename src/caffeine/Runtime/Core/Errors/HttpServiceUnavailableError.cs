/*
 * Error subtype for HTTP 503; settable Code, Title and Description default to a temporary overload
 * or maintenance message.
 */
namespace Caffeine.Runtime.Core.Errors
{
    public class HttpServiceUnavailableError
        : Error
    {
        public override int Code { get; set; } = 503;

        public override string Title { get; set; } = "Service Unavailable";

        public override string Description { get; set; } = "The server is currently unable to handle the request due to a temporary overloading or maintenance of the server.";
    }
}
