namespace Caffeine.Services.Content.Requests
{
    using Runtime.Core.Models;

    /// <summary>
    /// Caffeine Content Service NodeUpdateRequest
    /// Implements Request for updating Node data
    /// </summary>
    public class NodeUpdateRequest : Request<Node, Node>
    {
        public Node Node { get; set; }
        public override RequestType Method => RequestType.Put;
        public override ServiceType Service => ServiceType.Content;
        /// <summary>
        /// Node must be set before Route is read; its Id picks the target and the same object is
        /// sent as the body.
        /// </summary>
        public override string Route => $"/node/{Node.Id}";
        public override Node Body => Node;
    }
}
