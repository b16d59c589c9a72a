namespace Caffeine.Services.Auth.Requests
{
    using Caffeine.Auth.Models;

    /// <summary>
    /// Caffeine Auth Service TokenRedeemRequest
    /// Implements Request for redeeming a passive token confirmed from another device.
    /// </summary>
    public class TokenRedeemRequest : Request<None, JwtToken>
    {
        public string Token { get; set; }
        public override RequestType Method => RequestType.Get;
        public override ServiceType Service => ServiceType.Auth;
        public override string Route => "/auth-token/" + Token;
        public override bool RequiresAuthentication => false;
    }
}
