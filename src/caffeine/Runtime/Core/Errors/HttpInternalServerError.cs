/*
 * Error subtype for HTTP 500, whose settable Code, Title and Description default to an
 * unexpected-server-condition message.
 */
using System.Linq;

namespace Caffeine.Runtime.Core.Errors
{
    public class HttpInternalServerError
        : Error
    {
        public override int Code { get; set; } = 500;

        public override string Title { get; set; } = "Internal Server Error";

        public override string Description { get; set; } = "The server encountered an unexpected condition which prevented it from fulfilling the request.";
    }
}
