/*
 * Builds filesystem paths for course and category content under a data root's Resources folder,
 * each with forward slashes. An instance takes a data root and a course node, and its constructor
 * computes every public path field once from the course ID. Static helpers build paths on demand
 * from Config.DataPath, from Config.StoragePath or from the relative Assets folder, so they depend
 * on Config having been initialized.
 */
using Caffeine.Runtime.Core.Models;
using System.IO;

namespace Caffeine.Runtime.Core.Config
{
    [System.Serializable]
    public class ConfigPaths
    {
        #region Constants
        /// <summary>
        /// These are static but not readonly, so changing them later does not alter paths an
        /// instance has already computed.
        /// </summary>
        public static string ASSETS_DIR_NAME = "Assets";
        public static string RESOURCE_DIR_NAME = "Resources";
        public static string CATEGORY_DIR_NAME = "Categories";
        public static string COURSE_DIR_NAME = "Courses";
        public static string BUNDLE_DIR_NAME = "Bundles";
        public static string BUNDLE_ANDROID_DIR_NAME = "Android";
        public static string BUNDLE_IOS_DIR_NAME = "iOS";
        public static string BUNDLE_STANDALONE_MAC_DIR_NAME = "StandaloneMac";
        public static string BUNDLE_STANDALONE_WIN_DIR_NAME = "StandaloneWin";

        public static string PREFABS_DIR_NAME = "Prefabs";
        public static string MEDIA_DIR_NAME = "Media";
        public static string PREFABS_FILE_NAME = "Prefabs.tmp";
        public static string MEDIA_FILE_NAME = "Media.tmp";

        /// <summary>
        /// The editor and viewer overview names are identical; only their folder differs.
        /// </summary>
        public static string EDITOR_OVERVIEW_FILE_NAME = "overview.bundle";
        public static string EDITOR_CONTENT_FILE_NAME = "bundle.bundle";

        public static string VIEWER_OVERVIEW_FILE_NAME = "overview.bundle";
        public static string VIEWER_CONTENT_FILE_NAME = "bundle.bundle";

        /// <summary>
        /// The .tmp variants of the viewer bundle names, placed beside the viewer bundles in the
        /// Bundles folder.
        /// </summary>
        public static string VIEWER_OVERVIEW_FILE_NAME_TEMP = "overview.bundle.tmp";
        public static string VIEWER_CONTENT_FILE_NAME_TEMP = "bundle.bundle.tmp";

        /// <summary>
        /// File names joined to Config.StoragePath by the Get*CachePath helpers.
        /// </summary>
        public static string VIEWER_CACHE_SERIALIZATION_FILE = "viewerCache.json";
        public static string VIEWER_CACHE_ANALYTICS_FILE = "analyticsCache.json";
        public static string VIEWER_CACHE_ANALYTIC_SESSIONS_FILE = "analyticSessionsCache.json";

        #endregion

        #region Fields & Properties

        /// <summary>
        /// Instance root, separate from Config.DataPath, which the static helpers use instead.
        /// </summary>
        private string DataPath;
        public string FullCategoryDirPath;
        public string FullCourseDirPath;
        public string FullPrefabsDirPath;
        public string FullMediaDirPath;
        public string FullPrefabsFilePath;
        public string FullMediaFilePath;
        public string FullBundleDirPath;

        public string FullEditorBundleAndroidOverviewPath;
        public string FullEditorBundleAndroidContentPath;
         
        public string FullEditorBundleIOSOverviewPath;
        public string FullEditorBundleIOSContentPath;

        public string FullEditorBundleStandaloneMacOverviewPath;
        public string FullEditorBundleStandaloneMacContentPath;

        public string FullEditorBundleStandaloneWinOverviewPath;
        public string FullEditorBundleStandaloneWinContentPath;

        public string FullViewerBundleOverviewFilePath;
        public string FullViewerBundleContentFilePath;

        public string FullViewerBundleOverviewFilePathTemp;
        public string FullViewerBundleContentFilePathTemp;

        /// <summary>
        /// Relative path that starts at Resources with no data root, for example
        /// "Resources/Courses/abc".
        /// </summary>
        public string LocalCourseDirPath;

        #endregion

        #region Constructors
        /// <summary>
        /// Reads courseNode.MetaData.IdString at once, so a null node or missing metadata throws
        /// here. All public path fields are filled by this call.
        /// </summary>
        public ConfigPaths(string dataPath, Node courseNode)
        {
            this.DataPath = dataPath;
            this.InitPaths(courseNode.MetaData.IdString);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Example with data root "/data" and ID "abc": FullCourseDirPath becomes
        /// "/data/Resources/Courses/abc", and FullBundleDirPath becomes
        /// "/data/Resources/Courses/abc/Bundles". Later fields reuse these earlier absolute results
        /// as their first segment.
        /// </summary>
        private void InitPaths(string courseStringID)
        {
            FullCategoryDirPath = this.GetFullPath(
                CATEGORY_DIR_NAME
            );
            FullCourseDirPath = this.GetFullPath(
                COURSE_DIR_NAME,
                courseStringID
            );
            // FullCourseDirPath is rooted when the data root is, and Path.Combine drops the
            // segments before a rooted one. The result is therefore simply
            // "/data/Resources/Courses/abc/Prefabs" rather than a doubled path.
            FullPrefabsDirPath = this.GetFullPath(
                FullCourseDirPath,
                PREFABS_DIR_NAME
            );
            FullMediaDirPath = this.GetFullPath(
                FullCourseDirPath,
                MEDIA_DIR_NAME
            );
            FullPrefabsFilePath = this.GetFullPath(
                FullCourseDirPath,
                PREFABS_FILE_NAME
            );
            FullMediaFilePath = this.GetFullPath(
                FullCourseDirPath,
                MEDIA_FILE_NAME
            );
            FullBundleDirPath = this.GetFullPath(
                FullCourseDirPath,
                BUNDLE_DIR_NAME
            );
            FullEditorBundleAndroidOverviewPath = this.GetFullPath(
                FullBundleDirPath,
                BUNDLE_ANDROID_DIR_NAME,
                EDITOR_OVERVIEW_FILE_NAME
            );
            // Platform content files embed the course ID and the build target name, for example
            // "abc_Android.bundle" inside Bundles/Android.
            FullEditorBundleAndroidContentPath = this.GetFullPath(
                FullBundleDirPath,
                BUNDLE_ANDROID_DIR_NAME,
                courseStringID + "_Android.bundle"
            );
            FullEditorBundleIOSOverviewPath = this.GetFullPath(
                FullBundleDirPath,
                BUNDLE_IOS_DIR_NAME,
                EDITOR_OVERVIEW_FILE_NAME
            );
            FullEditorBundleIOSContentPath = this.GetFullPath(
                FullBundleDirPath,
                BUNDLE_IOS_DIR_NAME,
                courseStringID + "_iOS.bundle"
            );
            FullEditorBundleStandaloneMacOverviewPath = this.GetFullPath(
                FullBundleDirPath,
                BUNDLE_STANDALONE_MAC_DIR_NAME,
                EDITOR_OVERVIEW_FILE_NAME
            );
            FullEditorBundleStandaloneMacContentPath = this.GetFullPath(
                FullBundleDirPath,
                BUNDLE_STANDALONE_MAC_DIR_NAME,
                courseStringID + "_StandaloneOSX.bundle"
            );
            FullEditorBundleStandaloneWinOverviewPath = this.GetFullPath(
                FullBundleDirPath,
                BUNDLE_STANDALONE_WIN_DIR_NAME,
                EDITOR_OVERVIEW_FILE_NAME
            );
            FullEditorBundleStandaloneWinContentPath = this.GetFullPath(
                FullBundleDirPath,
                BUNDLE_STANDALONE_WIN_DIR_NAME,
                courseStringID + "_StandaloneWindows64.bundle"
            );
            // Viewer bundles sit directly in Bundles rather than in a platform subfolder.
            FullViewerBundleOverviewFilePath = this.GetFullPath(
                FullBundleDirPath,
                VIEWER_OVERVIEW_FILE_NAME
            );
            FullViewerBundleContentFilePath = this.GetFullPath(
                FullBundleDirPath,
                VIEWER_CONTENT_FILE_NAME
            );
            FullViewerBundleOverviewFilePathTemp = this.GetFullPath(
                FullBundleDirPath,
                VIEWER_OVERVIEW_FILE_NAME_TEMP
            );
            FullViewerBundleContentFilePathTemp = this.GetFullPath(
                FullBundleDirPath,
                VIEWER_CONTENT_FILE_NAME_TEMP
            );

            LocalCourseDirPath = this.GetLocalPath(
                COURSE_DIR_NAME,
                courseStringID
            );
        }
        /// <summary>
        /// Path.Combine throws ArgumentNullException while Config.StoragePath is still null.
        /// </summary>
        public static string GetAnalyticsCachePath()
        {
            return Path.Combine(Config.StoragePath, VIEWER_CACHE_ANALYTICS_FILE).Replace('\\', '/');
        }

        public static string GetAnalyticSessionsCachePath()
        {
            return Path.Combine(Config.StoragePath, VIEWER_CACHE_ANALYTIC_SESSIONS_FILE).Replace('\\', '/');
        }
        

        public static string GetVeiwerCachePath()
        {
            return Path.Combine(Config.StoragePath, VIEWER_CACHE_SERIALIZATION_FILE).Replace('\\', '/');
        }

        /// <summary>
        /// With no args, Path.Combine returns an empty string, which the outer Combine skips, so
        /// the path ends at Categories.
        /// </summary>
        public static string GetFullCategoriesDirPath(params string[] args)
        {
            string innerPath = Path.Combine(args);

            return Path.Combine(
                Config.DataPath,
                RESOURCE_DIR_NAME,
                CATEGORY_DIR_NAME,
                innerPath
            )
            .Replace('\\', '/');
        }

        /// <summary>
        /// Relative variant rooted at "Assets/Resources/Categories" instead of the data root.
        /// </summary>
        public static string GetLocalCategoriesPath(params string[] args)
        {
            string innerPath = Path.Combine(args);

            return Path.Combine(
                ASSETS_DIR_NAME,
                RESOURCE_DIR_NAME,
                CATEGORY_DIR_NAME,
                innerPath
            )
            .Replace('\\', '/');
        }

        /// <summary>
        /// Same as GetFullCoursePath without the course ID segment, ending at Resources/Courses
        /// when args is empty.
        /// </summary>
        public static string GetFullCouresDirPath(params string[] args)
        {
            string innerPath = Path.Combine(args);

            return Path.Combine(
                Config.DataPath,
                RESOURCE_DIR_NAME,
                COURSE_DIR_NAME,
                innerPath
            )
            .Replace('\\', '/');
        }

        /// <summary>
        /// Example: with Config.DataPath "/app", ID "abc" and args "Media" and "x.png", the result
        /// is "/app/Resources/Courses/abc/Media/x.png".
        /// </summary>
        public static string GetFullCoursePath(string courseIdString, params string[] args)
        {
            string innerPath = Path.Combine(args);

            return Path.Combine(
                Config.DataPath,
                RESOURCE_DIR_NAME,
                COURSE_DIR_NAME,
                courseIdString,
                innerPath
            )
            .Replace('\\', '/');
        }

        /// <summary>
        /// The string overload of Replace gives the same slash normalization as the char overload
        /// used elsewhere.
        /// </summary>
        public static string GetAssetsCoursePath(string courseIdString, params string[] args)
        {
            string innerPath = Path.Combine(args);

            return Path.Combine(
                ASSETS_DIR_NAME,
                RESOURCE_DIR_NAME,
                COURSE_DIR_NAME,
                courseIdString,
                innerPath
            )
            .Replace("\\", "/");
        }

        /// <summary>
        /// Matches an instance's FullBundleDirPath when Config.DataPath equals that instance's data
        /// root.
        /// </summary>
        public static string GetFullCourseBundlePath(string courseIdString)
        {
            return Path.Combine(
                Config.DataPath,
                RESOURCE_DIR_NAME,
                COURSE_DIR_NAME,
                courseIdString,
                BUNDLE_DIR_NAME
            )
            .Replace('\\', '/');
        }

        /// <summary>
        /// Relative bundle path such as "Assets/Resources/Courses/abc/Bundles/Android" for args
        /// "Android".
        /// </summary>
        public static string GetAssetsCourseBundlePath(string courseIdString, params string[] args)
        {
            string innerPath = Path.Combine(args);

            return Path.Combine(
                ASSETS_DIR_NAME,
                RESOURCE_DIR_NAME,
                COURSE_DIR_NAME,
                courseIdString,
                BUNDLE_DIR_NAME,
                innerPath
            )
            .Replace("\\", "/");
        }

        /// <summary>
        /// Roots args at this instance's data root plus Resources. If the first arg is already
        /// rooted, that earlier prefix is discarded by Path.Combine.
        /// </summary>
        public string GetFullPath(params string[] args)
        {
            string innerPath = Path.Combine(args);

            return Path.Combine(
                this.DataPath,
                RESOURCE_DIR_NAME,
                innerPath
            )
            .Replace('\\', '/');
        }

        /// <summary>
        /// Same joining as GetFullPath, but the result stays relative and starts at Resources.
        /// </summary>
        public string GetLocalPath(params string[] args)
        {
            string innerPath = Path.Combine(args);

            return Path.Combine(
                RESOURCE_DIR_NAME,
                innerPath
            )
            .Replace('\\', '/');
        }
        #endregion

        #region Utilities
        /// <summary>
        /// Each check hits the filesystem on every read; nothing is cached.
        /// </summary>
        public bool PrefabFileExists => File.Exists(this.FullPrefabsFilePath);
        public bool MediaFileExists => File.Exists(this.FullMediaFilePath);
        public bool PrefabsDirExists => Directory.Exists(this.FullPrefabsDirPath);
        public bool MediaDirExists => Directory.Exists(this.FullMediaDirPath);
        #endregion
    }
}
