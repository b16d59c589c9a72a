// Stand-in for the Universal Render Pipeline package (com.unity.render-pipelines.universal): its pipeline asset and
// renderer data, which render nothing; the package names the asset by its type's name.
namespace UnityEngine.Rendering.Universal
{
    public class UniversalRenderPipelineAsset : RenderPipelineAsset { }
    public class UniversalRendererData : ScriptableObject { }
}
