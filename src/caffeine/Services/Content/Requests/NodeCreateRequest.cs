namespace Caffeine.Services.Content.Requests
{
    using Runtime.Core.Models;

    /// <summary>
    /// Caffeine Content Service NodeCreateRequest
    /// Implements Request for creating Node data
    /// </summary>
    public class NodeCreateRequest : Request<NodeCreate, Node>
    {
        public NodeCreate NodeCreate { get; set; }
        public override RequestType Method => RequestType.Post;
        public override ServiceType Service => ServiceType.Content;
        public override string Route => "/node";
        /// <summary>
        /// The body sent is whatever NodeCreate holds when the request is built, so assign it
        /// before sending.
        /// </summary>
        public override NodeCreate Body => NodeCreate;
    }
}
