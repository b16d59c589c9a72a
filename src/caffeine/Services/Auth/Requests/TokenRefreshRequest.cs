namespace Caffeine.Services.Auth.Requests
{
    using Caffeine.Auth.Models;

    /// <summary>
    /// Caffeine Auth Service TokenRefreshRequest
    /// Implements Request for a new access token from the refresh token.
    /// </summary>
    public class TokenRefreshRequest : Request<None, JwtToken>
    {
        public string RefreshToken { get; set; }
        public override RequestType Method => RequestType.Put;
        public override ServiceType Service => ServiceType.Auth;
        public override string Route => "/auth-token";
        public override bool RequiresAuthentication => false;
        /// <summary>
        /// Sent with the refresh token in place of the access token.
        /// </summary>
        public override string Authentication => RefreshToken;
    }
}
