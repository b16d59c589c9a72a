/*
 * Error for a course not published on this platform, code 1004, with a title and a short message
 * stating that fact.
 */
namespace Caffeine.Runtime.Core.Errors
{
    public class CourseNotPublishedError : Error
    {
        public override int Code { get; set; } = 1004;

        public override string Title { get; set; } = "Course Not Published Error";

        public override string Description { get; set; } =
            "This course has not been published for this platform.";
    }
}
