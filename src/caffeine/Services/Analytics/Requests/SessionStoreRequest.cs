namespace Caffeine.Services.Analytics.Requests
{
    using Caffeine.Runtime.Analytics;
    using Caffeine.Auth.Models;

    /// <summary>
    /// Caffeine Analytics Service SessionStoreRequest.
    /// Implements Request for create of Analytic List Session data.
    /// </summary>
    public class SessionStoreRequest : Request<Session, None>
    {
        public Session Session { get; set; }
        public override RequestType Method => RequestType.Post;
        public override ServiceType Service => ServiceType.Analytics;
        public override string Route => "/store-analytic";
        /// <summary>
        /// The reply carries no data, so success can only be judged from the response status.
        /// </summary>
        public override Session Body => Session;
    }
}
