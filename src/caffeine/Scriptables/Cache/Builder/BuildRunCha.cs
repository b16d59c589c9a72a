/*
 * Plain serializable holders for build-and-run paths and build settings; each field starts with
 * the default value shown when a fresh instance is made.
 */
namespace Caffeine.Scriptables.Cache.Builder
{
    [System.Serializable]
    public class BuildAndRunData
    {
        public bool UseCustomBuildRoute = false;
        public string CustomBuildRoute;

        public string VRApplicationPath, NonVRApplicationPath;
    }

    [System.Serializable]
    public class BuildSettingsData
    {
        public bool StaggeredBuild = false;
        public bool PublishBeforeExport = false;
        public bool ThreadPriority = false;
        public string CLIParameters;
        public bool EnableCaffeinePlus = false;
        public bool CollectAllScripts = false;
        public bool EnableVisionOS = false;

        /// <summary>
        /// Created inline so a fresh settings object never holds a null per-platform selection;
        /// this BuildOptions is the class declared below.
        /// </summary>
        public BuildOptions BuildOptions = new BuildOptions();
        public bool ParallelBuild = true;
        public bool RememberBuildChoices = true;
        public bool EnableMac = true;
        public bool EnableWindows = true;
        public bool EnableiOS = true;
        public bool EnableAndroid = true;

    }

    [System.Serializable]
    public class BuildOptions
    {
        /// <summary>
        /// Per-platform flags, all off by default.
        /// </summary>
        public bool Win = false;
        public bool Mac = false;
        public bool iOS = false;
        public bool Android = false;
        public bool VisionOS = false;
    }
}
