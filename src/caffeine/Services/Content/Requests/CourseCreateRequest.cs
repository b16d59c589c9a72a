/*
 * Builds a POST to the content service that creates a course node from the CourseNode body.
 */
using Caffeine.Editor.Models;
using Caffeine.Runtime.Core.Models;

namespace Caffeine.Services.Content.Requests
{
    public class CourseCreateRequest : Request<CourseNode, Node>
    {
        #region Data Variables

        public CourseNode CourseNode { get; set; }

        #endregion

        #region Request Elements

        public override RequestType Method => RequestType.Post;

        public override ServiceType Service => ServiceType.Content;

        /// <summary>
        /// The route is a fixed path ending in "temp"; no value from the request goes into it.
        /// </summary>
        public override string Route => $"/node-course/temp";

        public override CourseNode Body => CourseNode;

        #endregion
    }
}
