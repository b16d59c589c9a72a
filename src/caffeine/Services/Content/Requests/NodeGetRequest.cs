namespace Caffeine.Services.Content.Requests
{
    using Caffeine.Auth.Models;
    using Runtime.Core.Models;

    /// <summary>
    /// Caffeine Content Service NodeGetRequest
    /// Implements Request for gets of Node data
    /// </summary>
    public class NodeGetRequest : Request<None, Node>
    {
        public long Id { get; set; }
        public override RequestType Method => RequestType.Get;
        public override ServiceType Service => ServiceType.Content;
        /// <summary>
        /// Like the delete request, an unset Id of zero gives the route "/node/0".
        /// </summary>
        public override string Route => $"/node/{Id}";
    }
}
