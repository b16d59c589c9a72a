namespace Caffeine.Services.Assessments.Requests
{
    using System.Collections.Generic;
    using Caffeine.Auth.Models;
    using Runtime.Assessments;

    /// <summary>
    /// Caffeine Assessments Service UserAssessmentListRequest
    /// Implements Request for gets of User Assessment List data
    /// </summary>
    public class UserAssessmentListRequest : Request<None, List<UserAssessment>>
    {
        public override RequestType Method => RequestType.Get;
        public override ServiceType Service => ServiceType.Assessments;
        public override string Route => "/user-assessment";
    }
}
