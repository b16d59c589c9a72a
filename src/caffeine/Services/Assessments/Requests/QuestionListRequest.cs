namespace Caffeine.Services.Assessments.Requests
{
    using System.Collections.Generic;
    using Caffeine.Auth.Models;
    using Runtime.Assessments;

    /// <summary>
    /// Caffeine Assessments Service QuestionListRequest
    /// Implements Request for gets of Question List data
    /// </summary>
    public class QuestionListRequest : Request<None, List<Question>>
    {
        public override RequestType Method => RequestType.Get;
        public override ServiceType Service => ServiceType.Assessments;
        public override string Route => "/assessment-question";
    }
}
