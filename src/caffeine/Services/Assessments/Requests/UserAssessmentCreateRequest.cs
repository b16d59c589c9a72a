namespace Caffeine.Services.Assessments.Requests
{
    using Runtime.Assessments;

    /// <summary>
    /// Caffeine Assessment Service UserAssessmentCreateRequest
    /// Implements Request for create of User Assessment
    /// </summary>
    public class UserAssessmentCreateRequest : Request<UserAssessment, UserAssessment>
    {
        public UserAssessment UserAssessment { get; set; }
        public override RequestType Method => RequestType.Post;
        public override ServiceType Service => ServiceType.Assessments;
        public override string Route => "/user-assessment";
        /// <summary>
        /// The created assessment comes back from the server and may carry fields that the sent
        /// copy lacks.
        /// </summary>
        public override UserAssessment Body => UserAssessment;
    }
}
