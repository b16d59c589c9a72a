/*
 * Work-folder path templates with [ORG] and [ID] placeholders, plus a heatmaps subfolder suffix.
 */
namespace Caffeine.Editor
{
    public static class CoursePaths
    {
        public const string COURSE_WORK_PATH = "Assets/.Courses/[ORG]/[ID]";
        public const string TEMPLATE_WORK_PATH = "Assets/.Templates/[ORG]/[ID]";
        public static string HEATMAPS_DIR = "/.Heatmaps";
    }
}
