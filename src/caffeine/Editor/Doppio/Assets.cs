using System.Collections.Generic;
using System.IO;
using System.Linq;
using Doppio.CustomAssembly;
using UnityEditor;
using UnityEngine;

namespace Doppio.Scripts
{
    /// <summary>
    /// Collects the project's asset paths ("Assets/...") that a Caffeine+ scene package carries
    /// beside the scene: the scripts of the custom assembly, shader includes, Resources and
    /// StreamingAssets, and their dependencies.
    /// </summary>
    public static class Assets
    {
        private static string ProjectRoot => Path.GetDirectoryName(Application.dataPath);

        private static List<string> Collect(string folder, SearchOption option, params string[] patterns)
        {
            if (!Directory.Exists(folder)) return new List<string>();
            return patterns.SelectMany(p => Directory.GetFiles(folder, p, option))
                .Select(f => Path.GetRelativePath(ProjectRoot, f).Replace('\\', '/'))
                .Distinct().OrderBy(f => f).ToList();
        }

        /// <summary>
        /// The scripts lying beside (and below) the custom assembly definition.
        /// </summary>
        public static List<string> CollectAllScripts()
        {
            string asmdefFolder = Path.GetDirectoryName(CustomAssemblyProvider.AssetPath());
            return Collect(asmdefFolder, SearchOption.AllDirectories, "*.cs");
        }

        public static List<string> CollectAllScriptsForCaffeinePlus() => CollectAllScripts();

        public static List<string> CollectAllShaderIncludes()
            => Collect(Application.dataPath, SearchOption.AllDirectories, "*.cginc", "*.hlsl");

        public static List<string> CollectAllResources()
        {
            if (!Directory.Exists(Application.dataPath)) return new List<string>();
            return Directory.GetDirectories(Application.dataPath, "Resources", SearchOption.AllDirectories)
                .SelectMany(d => Collect(d, SearchOption.AllDirectories, "*"))
                .Where(f => !f.EndsWith(".meta")).ToList();
        }

        public static List<string> CollectStreamingAssets()
            => Collect(Application.streamingAssetsPath, SearchOption.AllDirectories, "*").Where(f => !f.EndsWith(".meta")).ToList();

        public static List<string> CollectDependenciesOfAssets(List<string> assets)
            => assets.SelectMany(a => AssetDatabase.GetDependencies(a, true)).Distinct().Where(d => !assets.Contains(d)).ToList();
    }
}
