/*
 * Label strings for the courses section; two of them are paths that begin with the Courses group
 * name.
 */
namespace Caffeine.Editor
{
    public static class CoursesConst
    {
        public const string kLocalBoxGroup = "Courses";
        public const string kLocalBoxGroupHorizontalSelections = "Courses/Horizontal Selections";
        public const string kLocalBoxGroupHorizontal = "Courses/New Horizontal";
        public const string kDownloadingBox = "Downloading";
    }
}
