/*
 * Error for an authentication failure, code 1001, whose message says the session has expired and
 * asks the user to sign in again.
 */
namespace Caffeine.Runtime.Core.Errors
{
    public class AuthenticationError : Error
    {
        public override int Code { get; set; } = 1001;

        public override string Title { get; set; } = "Authentication Error";

        public override string Description { get; set; } =
            "Your session has expired, please sign in again to continue using the app.";
    }
}
