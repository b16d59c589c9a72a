namespace Caffeine.Services.Auth.Requests
{
    using Caffeine.Auth.Models;

    /// <summary>
    /// Caffeine Auth Service CodeCreateRequest
    /// Implements Request for a code that another, signed-in device approves.
    /// </summary>
    public class CodeCreateRequest : Request<CodeDevice, DeviceCode>
    {
        public CodeDevice Device { get; set; }
        public override RequestType Method => RequestType.Post;
        public override ServiceType Service => ServiceType.Auth;
        public override string Route => "/auth-device";
        public override bool RequiresAuthentication => false;
        public override CodeDevice Body => Device;
    }
}
