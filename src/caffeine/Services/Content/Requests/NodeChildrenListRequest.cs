namespace Caffeine.Services.Content.Requests {
    using System.Collections.Generic;
    using Caffeine.Auth.Models;
    using Runtime.Core.Models;

    /// <summary>
    /// Caffeine Content Service NodeChildrenListRequest
    /// Implements Request for gets of Node children List data
    /// </summary>
    public class NodeChildrenListRequest : Request<None, List<Node>> {
        public long          Id            { get; set; }
        public override RequestType Method     => RequestType.Get;
        public override ServiceType Service    => ServiceType.Content;
        /// <summary>
        /// Id defaults to zero when unset, so the route then asks for the children of node 0.
        /// </summary>
        public override string      Route      => $"/node/{Id}/children";
    }
}
