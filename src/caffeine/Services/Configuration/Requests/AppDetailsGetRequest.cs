namespace Caffeine.Services.Configuration.Requests
{
    using Caffeine.Auth.Models;
    using Runtime.Core.Models;

    /// <summary>
    /// Caffeine Config Service AppDetailsGetRequest
    /// Implements Request for gets of Pulse App Details
    /// </summary>
    public class AppDetailsGetRequest : Request<None, AppDetails>
    {
        public string AppKey { get; set; }
        public override RequestType Method => RequestType.Get;
        public override ServiceType Service => ServiceType.Config;
        public override string Route => "/app-details/" + AppKey + "/store";
        /// <summary>
        /// This route lives on version v2 of the config service, not the default version.
        /// </summary>
        public override ServiceVersion Version => ServiceVersion.v2;
        /// <summary>
        /// App details are fetched before any sign-in, so no authentication is attached.
        /// </summary>
        public override bool RequiresAuthentication => false;
    }
}
