namespace Caffeine.Services.Auth.Requests
{
    using Caffeine.Auth.Models;

    /// <summary>
    /// Caffeine Auth Service LoginWithPassiveTokenRequest
    /// Implements Request for exchanging a passive token, signed in through a provider, for a JWT.
    /// </summary>
    public class LoginWithPassiveTokenRequest : Request<None, JwtToken>
    {
        public PassiveToken PassiveToken { get; set; }
        public override RequestType Method => RequestType.Get;
        public override ServiceType Service => ServiceType.Auth;
        public override string Route => "/auth-passive/" + PassiveToken.Token;
        public override bool RequiresAuthentication => false;
    }
}
