namespace Caffeine.Services.Assessments.Requests
{
    using System.Collections.Generic;
    using Runtime.Assessments;

    /// <summary>
    /// Caffeine Assessment Service ResponseCreateRequest
    /// Implements Request for create of User Assessment Responses
    /// </summary>
    public class ResponseCreateRequest : Request<List<Response>, bool>
    {
        public List<Response> Responses { get; set; }
        public override RequestType Method => RequestType.Post;
        public override ServiceType Service => ServiceType.Assessments;
        public override string Route => "/user-assessment-response";
        /// <summary>
        /// The whole list is posted in one request; the reply is only a success flag.
        /// </summary>
        public override List<Response> Body => Responses;
    }
}
