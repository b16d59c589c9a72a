namespace Caffeine.Services.Content.Requests
{
    using Caffeine.Auth.Models;
    using Runtime.Core.Models;

    /// <summary>
    /// Caffeine Content Service NodeDeleteRequest
    /// Implements Request for deleting Node data
    /// </summary>
    public class NodeDeleteRequest : Request<None, Node>
    {
        public long Id { get; set; }
        public override RequestType Method => RequestType.Delete;
        public override ServiceType Service => ServiceType.Content;
        /// <summary>
        /// Id is never checked; an unset Id of zero still produces a delete route for node 0.
        /// </summary>
        public override string Route => $"/node/{Id}";
    }
}
