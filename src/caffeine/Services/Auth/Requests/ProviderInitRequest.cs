namespace Caffeine.Services.Auth.Requests
{
    using Caffeine.Auth.Models;

    /// <summary>
    /// Caffeine Auth Service ProviderInitRequest
    /// Implements Request for a passive token that ties a browser sign-in to this session.
    /// </summary>
    public class ProviderInitRequest : Request<None, PassiveToken>
    {

        public override RequestType Method => RequestType.Post;
        public override ServiceType Service => ServiceType.Auth;
        public override string Route => "/auth-provider";
        public override bool RequiresAuthentication => false;
    }
}
