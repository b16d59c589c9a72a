namespace Caffeine.Services.Content.Requests {
    using System.Collections.Generic;
    using Caffeine.Auth.Models;
    using Runtime.Core.Models;

    /// <summary>
    /// Caffeine Content Service NodeListRequest
    /// Implements Request for gets of Node List data
    /// </summary>
    public class NodeListRequest : Request<None, List<Node>> {
        public NodeDatatype Datatypes    { get; set; }
        public bool         AllowPublic  { get; set; }
        public override RequestType Method => RequestType.Get;
        public override ServiceType Service => ServiceType.Content;
        /// <summary>
        /// With no datatypes and no public flag the route is just "/node-meta-query/"; with both it
        /// reads like "/node-meta-query/datatype:CATEGORY,COURSE?allowPublic=true".
        /// </summary>
        public override string      Route => $"/node-meta-query/{GetDataTypesString()}{GetAllowPublicString()}";

        private string GetDataTypesString() {
            // An empty flag set adds no datatype segment at all, rather than an empty "datatype:"
            // prefix.
            if (Datatypes == NodeDatatype.None) return string.Empty;

            List<string> datatypeStrings = new List<string>();

            // Each flag is tested on its own, so any combination works; the names are always added
            // in this fixed order, whatever order the flags were combined in.
            if ((Datatypes & NodeDatatype.Category) != NodeDatatype.None) datatypeStrings.Add("CATEGORY");
            if ((Datatypes & NodeDatatype.Course) != NodeDatatype.None) datatypeStrings.Add("COURSE");
            // This value is lower case unlike the others, and the server expects the text exactly
            // as written.
            if ((Datatypes & NodeDatatype.StreamingVideo) != NodeDatatype.None) datatypeStrings.Add("streaming_video");
            if ((Datatypes & NodeDatatype.CourseTemplate) != NodeDatatype.None) datatypeStrings.Add("COURSE_TEMPLATE");

            return $"datatype:{string.Join(',', datatypeStrings)}";
        }

        private string GetAllowPublicString() {
            // no need to include the param if not set to true, as false is the default.
            return AllowPublic ? "?allowPublic=true" : string.Empty;
        }
    }
}
