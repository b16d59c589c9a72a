namespace Caffeine.Services.Assessments.Requests
{
    using System.Collections.Generic;
    using Caffeine.Auth.Models;
    using Runtime.Assessments;

    /// <summary>
    /// Caffeine Assessments Service ChoiceListRequest
    /// Implements Request for gets of Choice List data
    /// </summary>
    public class ChoiceListRequest : Request<None, List<Choice>>
    {
        public override RequestType Method => RequestType.Get;
        public override ServiceType Service => ServiceType.Assessments;
        public override string Route => "/assessment-choice";
    }
}
