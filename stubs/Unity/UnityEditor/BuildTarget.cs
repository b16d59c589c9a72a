// Stand-in for Unity's build target names and player settings (UnityEditor): values kept, nothing is built here;
// builds run in child processes (examples/UnityHost in batch mode).
namespace UnityEditor
{
    public enum BuildTarget
    {
        NoTarget = -2, StandaloneOSX = 2, StandaloneWindows = 5, iOS = 9, Android = 13, StandaloneWindows64 = 19,
        StandaloneLinux64 = 24, VisionOS = 47
    }
    public enum BuildTargetGroup { Unknown = 0, Standalone = 1, iOS = 4, Android = 7, VisionOS = 36 }
    public enum ApiCompatibilityLevel { NET_2_0 = 1, NET_2_0_Subset = 2, NET_4_6 = 3, NET_Standard_2_0 = 6, NET_Unity_4_8 = 7, NET_Standard = 6 }
    public static class PlayerSettings
    {
        static readonly System.Collections.Generic.Dictionary<BuildTargetGroup, ApiCompatibilityLevel> levels = new System.Collections.Generic.Dictionary<BuildTargetGroup, ApiCompatibilityLevel>();
        public static UnityEngine.ColorSpace colorSpace { get; set; } = UnityEngine.ColorSpace.Gamma;
        public static void SetApiCompatibilityLevel(BuildTargetGroup group, ApiCompatibilityLevel level) => levels[group] = level;
    }
}
namespace UnityEngine
{
    public enum ColorSpace { Uninitialized = -1, Gamma = 0, Linear = 1 }
}
