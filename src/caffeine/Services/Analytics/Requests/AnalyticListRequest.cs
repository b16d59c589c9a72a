namespace Caffeine.Services.Analytics.Requests
{
    using System.Collections.Generic;
    using Caffeine.Runtime.Analytics;
    using Caffeine.Auth.Models;

    /// <summary>
    /// Caffeine Analytics Service AnalyticListRequest
    /// Implements Request for gets of Analytic List data
    /// </summary>
    public class AnalyticListRequest : Request<None, List<Analytic>>
    {
        public uint? NodeId { get; set; }
        public override RequestType Method => RequestType.Get;
        public override ServiceType Service => ServiceType.Analytics;

        /// <summary>
        /// With no NodeId every analytic is listed; with NodeId 7 the route is "/analytic/7/node".
        /// </summary>
        public override string Route => NodeId.HasValue ? $"/analytic/{NodeId}/node" : "/analytic";
    }
}
