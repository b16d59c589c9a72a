// Stand-in for Unity's scene asset types (UnityEditor.SceneAsset, LightingDataAsset, Lightmapping): plain
// assets that keep their name; no lighting is baked.
namespace UnityEditor
{
    public class SceneAsset : UnityEngine.Object { }
    public class LightingDataAsset : UnityEngine.Object { }
    public static class Lightmapping
    {
        public static LightingDataAsset lightingDataAsset { get; set; }
    }
}
