namespace Caffeine.Services.Auth.Requests
{
    using Caffeine.Auth.Models;

    /// <summary>
    /// Caffeine Auth Service AccountExists Request
    /// Implements Request for the checking if account exists
    /// </summary>
    public class AccountExistsRequest : Request<None, None>
    {
        public string Email { get; set; }
        public override RequestType Method => RequestType.Get;
        public override ServiceType Service => ServiceType.Auth;
        public override string Route => "/auth-email" + GetEmailString();
        public override bool RequiresAuthentication => false;
        
        private string GetEmailString()
        {
            // When Email is null or empty the slash is dropped, so the route is just
            // "/auth-email".
            return !string.IsNullOrEmpty(Email) ? "/" + Email : string.Empty;
        }
    }
}
