namespace Caffeine.Services.Content.Requests
{
    using Caffeine.Auth.Models;

    /// <summary>
    /// Caffeine Content Service UserPinUpdateRequest
    /// Implements Request for update of Pulse User Pin
    /// </summary>
    public class UserPinUpdateRequest : Request<None, bool>
    {
        public string Email { get; set; }
        public string Pin { get; set; }
        public override RequestType Method => RequestType.Put;
        public override ServiceType Service => ServiceType.Content;
        /// <summary>
        /// Email and Pin go straight into the path without encoding, so characters such as '/' or
        /// '?' would change the route.
        /// </summary>
        public override string Route => "/register-user/" + Email + "/" + Pin;
        public override bool RequiresAuthentication => false;
    }
}
