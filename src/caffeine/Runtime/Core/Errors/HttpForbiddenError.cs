/*
 * Error subtype for HTTP 403; its settable properties default to a forbidden-access message.
 */
namespace Caffeine.Runtime.Core.Errors
{
    public class HttpForbiddenError
        : Error
    {
        public override int Code { get; set; } = 403;

        public override string Title { get; set; } = "Forbidden";

        public override string Description { get; set; } = "Access the requested resource is forbidden.";
    }
}
