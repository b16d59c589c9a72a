/*
 * Error subtype for HTTP 502, whose settable Code, Title and Description default to an
 * invalid-upstream-response message.
 */
using System.Linq;

namespace Caffeine.Runtime.Core.Errors
{
    public class HttpBadGatewayError
        : Error
    {
        public override int Code { get; set; } = 502;

        public override string Title { get; set; } = "Bad Gateway";

        public override string Description { get; set; } = "The server, while acting as a gateway or proxy, received an invalid response from the upstream server it accessed in attempting to fulfill the request.";
    }
}
