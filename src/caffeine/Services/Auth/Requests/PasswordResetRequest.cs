namespace Caffeine.Services.Auth.Requests
{
    using Caffeine.Auth.Models;

    /// <summary>
    /// Caffeine Auth Service PasswordResetRequest
    /// Implements Request for a password reset e-mail.
    /// </summary>
    public class PasswordResetRequest : Request<None, None>
    {
        public string Email { get; set; }
        public override RequestType Method => RequestType.Post;
        public override ServiceType Service => ServiceType.Auth;
        public override string Route => "/auth-email/" + Email + "/reset";
        public override bool RequiresAuthentication => false;
    }
}
