namespace Caffeine.Services.Auth.Requests
{
    using Caffeine.Auth.Models;

    /// <summary>
    /// Caffeine Auth Service CodeDeviceRequest
    /// Implements Request for the details of the device waiting on a code.
    /// </summary>
    public class CodeDeviceRequest : Request<None, CodeDevice>
    {
        public string Code { get; set; }
        public override RequestType Method => RequestType.Get;
        public override ServiceType Service => ServiceType.Auth;
        public override string Route => "/auth-device/" + Code + "/device";

    }
}
