namespace Caffeine.Services.Assessments.Requests
{
    using System.Collections.Generic;
    using Caffeine.Auth.Models;
    using Runtime.Core.Models;

    /// <summary>
    /// Caffeine Assessments Service AssessmentListRequest
    /// Implements Request for gets of Assessment List data
    /// </summary>
    public class AssessmentListRequest : Request<None, List<Assessment>>
    {
        public bool OnlyActive { get; set; }
        public override RequestType Method => RequestType.Get;
        public override ServiceType Service => ServiceType.Assessments;
        /// <summary>
        /// With OnlyActive false no query string is added and the server's default applies; true
        /// gives "/assessment?onlyActive=true".
        /// </summary>
        public override string Route => $"/assessment{GetOnlyActiveString()}";
        private string GetOnlyActiveString() => OnlyActive ? "?onlyActive=true" : string.Empty;
    }
}
