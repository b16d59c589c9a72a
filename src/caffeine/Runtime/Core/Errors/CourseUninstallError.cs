/*
 * Error for a failure while uninstalling a course, code 1003, whose message reports an unknown
 * error and asks the user to retry or contact an administrator.
 */
namespace Caffeine.Runtime.Core.Errors
{
    public class CourseUninstallError : Error
    {
        public override int Code { get; set; } = 1003;

        public override string Title { get; set; } = "Course Uninstall Error";

        public override string Description { get; set; } =
            "An unknown error has occurred while uninstalling this course. Please try again and contact a system administrator if the issue persists.";
    }
}
