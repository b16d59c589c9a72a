// Stand-in for Unity's asset bundle build (UnityEditor.BuildPipeline): each bundle is written as a zip of the
// project files it names; nothing is converted for a platform.
using System.IO;
using System.IO.Compression;
using UnityEngine;

namespace UnityEditor
{
    public struct AssetBundleBuild
    {
        public string assetBundleName;
        public string[] assetNames;
    }
    public enum BuildAssetBundleOptions { None = 0, UncompressedAssetBundle = 1, ChunkBasedCompression = 256 }
    public static class BuildPipeline
    {
        public static AssetBundleManifest BuildAssetBundles(string outputPath, AssetBundleBuild[] builds, BuildAssetBundleOptions options, BuildTarget targetPlatform)
        {
            string projectRoot = Path.GetDirectoryName(Application.dataPath);
            Directory.CreateDirectory(outputPath);
            var manifest = new AssetBundleManifest();
            foreach (var build in builds)
            {
                string bundlePath = Path.Combine(outputPath, build.assetBundleName);
                if (File.Exists(bundlePath)) File.Delete(bundlePath);
                using (var zip = ZipFile.Open(bundlePath, ZipArchiveMode.Create))
                {
                    foreach (var asset in build.assetNames)
                    {
                        string file = Path.Combine(projectRoot, asset);
                        if (!File.Exists(file)) return null;
                        zip.CreateEntryFromFile(file, asset.Replace('\\', '/'));
                    }
                }
                manifest.bundles.Add(build.assetBundleName);
            }
            return manifest;
        }
    }
}
namespace UnityEngine
{
    public class AssetBundleManifest : Object
    {
        internal readonly System.Collections.Generic.List<string> bundles = new System.Collections.Generic.List<string>();
    }
}
