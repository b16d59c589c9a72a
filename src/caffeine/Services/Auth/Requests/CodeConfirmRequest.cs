namespace Caffeine.Services.Auth.Requests
{
    using Newtonsoft.Json;
    using Caffeine.Auth.Models;

    /// <summary>
    /// Caffeine Auth Service CodeConfirmRequest
    /// Implements Request for User Authentication via an Code.
    /// </summary>
    public class CodeConfirmRequest : Request<None, PassiveToken>
    {
        public string Code { get; set; }
        public override RequestType Method => RequestType.Get;
        public override ServiceType Service => ServiceType.Auth;
        /// <summary>
        /// Same path as the PUT, but read with GET and no authentication by the device that is
        /// waiting for a token.
        /// </summary>
        public override string Route => "/auth-device/" + Code;
        public override bool RequiresAuthentication => false;
    }
}
