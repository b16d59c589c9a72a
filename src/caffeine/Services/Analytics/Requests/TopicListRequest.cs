namespace Caffeine.Services.Analytics.Requests
{
    using System.Collections.Generic;
    using Caffeine.Runtime.Analytics;
    using Caffeine.Auth.Models;

    /// <summary>
    /// Caffeine Analytics Service TopicListRequest
    /// Implements Request for gets of Topic List data
    /// </summary>
    public class TopicListRequest : Request<None, List<Topic>>
    {
        public uint? NodeId { get; set; }
        public override RequestType Method => RequestType.Get;
        public override ServiceType Service => ServiceType.Analytics;

        /// <summary>
        /// A null NodeId lists every topic; a value narrows it to one node, as in
        /// "/analytic-topic/7/node".
        /// </summary>
        public override string Route =>
            NodeId.HasValue ? $"/analytic-topic/{NodeId}/node" : "/analytic-topic";
    }
}
