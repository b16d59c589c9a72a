namespace Caffeine.Services.Auth.Requests
{
    using Caffeine.Auth.Models;

    /// <summary>
    /// Caffeine Auth Service LogoutRequest
    /// Implements Request for revoking the refresh token.
    /// </summary>
    public class LogoutRequest : Request<None, None>
    {
        public string RefreshToken { get; set; }
        public override RequestType Method => RequestType.Delete;
        public override ServiceType Service => ServiceType.Auth;
        public override string Route => "/auth-token";
        public override bool RequiresAuthentication => false;
        /// <summary>
        /// Sent with the refresh token in place of the access token.
        /// </summary>
        public override string Authentication => RefreshToken;
    }
}
