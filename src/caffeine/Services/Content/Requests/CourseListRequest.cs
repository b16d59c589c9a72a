namespace Caffeine.Services.Content.Requests
{
    using System.Collections.Generic;
    using Caffeine.Auth.Models;
    using Runtime.Core.Models;

    /// <summary>
    /// Caffeine Content Service CourseListRequest
    /// Implements Request for gets of Node List data, for courses, by parent Category Node
    /// </summary>
    public class CourseListRequest : Request<None, List<Node>>
    {
        public Node CategoryNode { get; set; }
        public override RequestType Method => RequestType.Get;
        public override ServiceType Service => ServiceType.Content;
        /// <summary>
        /// CategoryNode must be set before Route is read, because the route dereferences its Id;
        /// the path picks children of that category filtered to the course data type.
        /// </summary>
        public override string Route => $"/node-meta-data/DataType/{CourseMetaData.DataType}/{CategoryNode.Id}/children";
    }
}
