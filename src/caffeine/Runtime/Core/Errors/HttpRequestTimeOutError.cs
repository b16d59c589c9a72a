/*
 * Error subtype for HTTP 408, whose settable Code, Title and Description default to a client
 * request timeout message.
 */
namespace Caffeine.Runtime.Core.Errors
{
    public class HttpRequestTimeOutError
        : Error
    {
        public override int Code { get; set; } = 408;

        public override string Title { get; set; } = "Request Timeout";

        public override string Description { get; set; } = "The client did not product a request within the time that the server was prepared to wait.";
    }
}
