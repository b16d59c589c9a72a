/*
 * Error for a failure while loading a course, code 1002, whose message reports an unknown load
 * error and asks the user to retry or contact an administrator.
 */
namespace Caffeine.Runtime.Core.Errors
{
    public class CourseLoadError : Error
    {
        public override int Code { get; set; } = 1002;

        public override string Title { get; set; } = "Course Load Error";

        public override string Description { get; set; } =
            "An unknown error has occurred while loading this course. Please try again and contact a system administrator if the issue persists.";
    }
}
