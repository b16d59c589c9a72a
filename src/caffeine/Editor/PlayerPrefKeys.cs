/*
 * Key names under which course state and dialogue settings are stored in player preferences,
 * gathered in one place so reads and writes use identical strings.
 */
namespace Caffeine.Editor
{
    public static class PlayerPrefKeys
    {
        public const string COURSE_NAME = "CourseName";
        public const string COURSE_GUID = "CourseGUID";
        public const string COURSE_LOADED = "CourseLoaded";
        /// <summary>
        /// Its stored key is EditorVersion, without the Course prefix that the constant name
        /// carries.
        /// </summary>
        public const string COURSE_EDITOR_VERSION = "EditorVersion";
        public const string COURSE_IS_BUILDING = "CourseBuilding";
        public const string COURSE_ORGANIZATION_ID = "OrganizationID";
        public const string COURSE_IS_DUPLICATING = "CourseDuplication";
        public const string COURSE_NEW_SKIP_SAVE_CHECK = "SaveSkip";
        public const string COURSE_SUPRESS_LOAD_DIALOGUE = "SupressLoadDialogue";
        public const string COURSE_SUPRESS_SAVE_DIALOGUE = "SupressSaveDialogue";
    }
}
