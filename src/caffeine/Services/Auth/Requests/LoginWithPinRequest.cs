namespace Caffeine.Services.Auth.Requests
{
    using Caffeine.Auth.Models;

    /// <summary>
    /// Caffeine Auth Service LoginWithPinRequest
    /// Implements Request for User Authentication via a PIN.
    /// </summary>
    public class LoginWithPinRequest : Request<object, JwtToken>
    {
        public string Pin { get; set; }
        public override RequestType Method => RequestType.Post;
        public override ServiceType Service => ServiceType.Auth;
        public override string Route => "/auth-pin";
        public override bool RequiresAuthentication => false;
        public override object Body => new { pin = Pin };
    }
}
