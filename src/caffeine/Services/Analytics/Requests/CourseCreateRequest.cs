namespace Caffeine.Services.Analytics.Requests
{
    using Runtime.Core.RapidSync;

    /// <summary>
    /// Caffeine Analytics Service CourseCreateRequest.
    /// Implements Request for create of Rapid Sync Course Create.
    /// </summary>
    public class CourseCreateRequest : Request<RapidSyncCourseCreate, RapidSyncCourse>
    {
        public RapidSyncCourseCreate CourseCreate { get; set; }
        public override RequestType Method => RequestType.Post;
        public override ServiceType Service => ServiceType.Analytics;
        public override string Route => "/course-step";
        /// <summary>
        /// A single course step is posted; use the batch request to send many in one call.
        /// </summary>
        public override RapidSyncCourseCreate Body => CourseCreate;
    }
}
