namespace Caffeine.Services.Auth.Requests
{
    using Caffeine.Auth.Models;
    using System.Collections.Generic;

    /// <summary>
    /// Caffeine Auth Service ProviderListRequest
    /// Implements Request for the sign-in providers, global or of one domain.
    /// </summary>
    public class ProviderListRequest : Request<None, List<Provider>>
    {
        public string Domain { get; set; }
        public override RequestType Method => RequestType.Get;
        public override ServiceType Service => ServiceType.Auth;
        public override string Route => "/providers" + (string.IsNullOrEmpty(Domain) ? string.Empty : "/" + Domain);
        public override bool RequiresAuthentication => false;
    }
}
