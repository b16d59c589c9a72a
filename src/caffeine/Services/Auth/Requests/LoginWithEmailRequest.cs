namespace Caffeine.Services.Auth.Requests
{
    using Caffeine.Auth.Models;

    /// <summary>
    /// Caffeine Auth Service LoginWithEmailRequest
    /// Implements Request for User Authentication via email and password.
    /// </summary>
    public class LoginWithEmailRequest : Request<object, JwtToken>
    {
        public string Email { get; set; }
        public string Password { get; set; }
        public override RequestType Method => RequestType.Post;
        public override ServiceType Service => ServiceType.Auth;
        public override string Route => "/auth-email";
        public override bool RequiresAuthentication => false;
        public override object Body => new { email = Email, password = Password };
    }
}
