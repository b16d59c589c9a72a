/*
 * Error subtype for HTTP 504; Code, Title and Description are settable overrides whose defaults
 * report an upstream server that did not answer in time.
 */
using System.Linq;

namespace Caffeine.Runtime.Core.Errors
{
    public class HttpGatewayTimeoutError
        : Error
    {
        public override int Code { get; set; } = 504;

        public override string Title { get; set; } = "Gateway Timeout";

        public override string Description { get; set; } = "The server, while acting as a gateway or proxy, did not receive a timely response from the upstream server specified by the URI (e.g. HTTP, FTP, LDAP) or some other auxiliary server (e.g. DNS) it needed to access in attempting to complete the request.";
    }
}
