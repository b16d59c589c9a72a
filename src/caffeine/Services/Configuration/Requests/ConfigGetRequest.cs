namespace Caffeine.Services.Configuration.Requests
{
    using Caffeine.Auth.Models;
    using Caffeine.Runtime.Core.Config;

    /// <summary>
    /// Caffeine Config Service ConfigGetRequest
    /// Implements Request for gets of Deployment Data for Config
    /// </summary>
    public class ConfigGetRequest : Request<None, ConfigDeploymentData>
    {
        public string Key { get; set; }
        public string Environment { get; set; }
        public override RequestType Method => RequestType.Get;
        public override ServiceType Service => ServiceType.Config;
        public override string Route => "/deployment/" + Environment;
        public override ServiceVersion Version => ServiceVersion.ddd;
        /// <summary>
        /// The Key is used as the authentication value in place of a user token; Environment picks
        /// the deployment in the path.
        /// </summary>
        public override string Authentication => Key;
    }
}
