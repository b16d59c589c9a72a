namespace Caffeine.Services.Content.Requests
{
    using Runtime.Core;

    /// <summary>
    /// Caffeine Content Service UserCreateRequest
    /// Implements Request for Create of Pulse User
    /// </summary>
    public class UserCreateRequest : Request<UserRegistration, bool>
    {
        public UserRegistration UserRegistration { get; set; }
        public override RequestType Method => RequestType.Post;
        public override ServiceType Service => ServiceType.Content;
        public override string Route => "/register-user";
        /// <summary>
        /// Sign-up happens before the user has credentials, so this request is sent without
        /// authentication.
        /// </summary>
        public override bool RequiresAuthentication => false;
        public override UserRegistration Body => UserRegistration;
    }
}
