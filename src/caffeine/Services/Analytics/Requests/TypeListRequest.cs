namespace Caffeine.Services.Analytics.Requests
{
    using System.Collections.Generic;
    using Caffeine.Auth.Models;
    using Type = Caffeine.Runtime.Analytics.Type;

    /// <summary>
    /// Caffeine Analytics Service TypeListRequest
    /// Implements Request for gets of Type List data
    /// </summary>
    public class TypeListRequest : Request<None, List<Type>>
    {
        public override RequestType Method => RequestType.Get;
        public override ServiceType Service => ServiceType.Analytics;
        public override string Route => $"/analytic-type";
    }
}
