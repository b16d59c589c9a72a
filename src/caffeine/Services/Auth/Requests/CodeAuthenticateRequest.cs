namespace Caffeine.Services.Auth.Requests
{
    using Newtonsoft.Json;
    using Caffeine.Auth.Models;

    /// <summary>
    /// Caffeine Auth Service CodeAuthenticateRequest
    /// Implements Request for User Authentication via an Code.
    /// </summary>
    public class CodeAuthenticateRequest : Request<None, None>
    {
        public string Code { get; set; }
        public override RequestType Method => RequestType.Put;
        public override ServiceType Service => ServiceType.Auth;
        /// <summary>
        /// A PUT with the code on an already signed-in session approves that code for the waiting
        /// device.
        /// </summary>
        public override string Route => "/auth-device/" + Code;
        /// <summary>
        /// Needs an existing sign-in, since it is the signed-in user who approves the code.
        /// </summary>
        public override bool RequiresAuthentication => true;
    }
}
