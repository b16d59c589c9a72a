namespace Caffeine.Services.Content.Requests
{
    using System.Collections.Generic;
    using Caffeine.Auth.Models;
    using Runtime.Core.Models;

    /// <summary>
    /// Caffeine Content Service NodeAssetListRequest
    /// Implements Request for gets of Node Asset List
    /// </summary>
    public class NodeAssetListRequest : Request<None, List<Asset>>
    {
        public Node Node { get; set; }
        public override RequestType Method => RequestType.Get;
        public override ServiceType Service => ServiceType.Content;
        /// <summary>
        /// Node must be set before Route is read, since the route uses Node.Id to select the assets
        /// attached to that node.
        /// </summary>
        public override string Route => $"/asset/{Node.Id}/node";
    }
}
