namespace Caffeine.Services.Analytics.Requests
{
    using System.Collections.Generic;
    using Runtime.Core.RapidSync;

    /// <summary>
    /// Caffeine Analytics Service CourseBatchCreateRequest.
    /// Implements Request for batch create of Rapid Sync Course Create.
    /// </summary>
    public class CourseBatchCreateRequest : Request<List<RapidSyncCourseCreate>, List<RapidSyncCourse>>
    {
        public List<RapidSyncCourseCreate> CourseBatchBatchCreate { get; set; }
        public override RequestType Method => RequestType.Post;
        public override ServiceType Service => ServiceType.Analytics;
        public override string Route => "/course-step/batch";
        /// <summary>
        /// The whole batch goes in one POST, and the reply is a list of created courses.
        /// </summary>
        public override List<RapidSyncCourseCreate> Body => CourseBatchBatchCreate;
    }
}
