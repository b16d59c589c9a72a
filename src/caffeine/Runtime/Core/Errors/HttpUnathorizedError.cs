/*
 * Error subtype for HTTP 401; its settable properties default to a missing-permissions message.
 */
namespace Caffeine.Runtime.Core.Errors
{
    public class HttpUnathorizedError
        : Error
    {
        public override int Code { get; set; } = 401;

        public override string Title { get; set; } = "Unauthorized";

        public override string Description { get; set; } = "You do not have permissions to access the requested resource.";
    }
}
