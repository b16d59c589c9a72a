/*
 * Error subtype for HTTP 400, with settable Code, Title and Description whose defaults describe a
 * malformed request.
 */
namespace Caffeine.Runtime.Core.Errors
{
    public class HttpBadRequestError
        : Error
    {
        public override int Code { get; set; } = 400;

        public override string Title { get; set; } = "Bad Request";

        public override string Description { get; set; } = "The request could not be understood by the server due to malformed syntax.";
    }
}
