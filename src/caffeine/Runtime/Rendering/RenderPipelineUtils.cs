/*
 * Switches the default render pipeline in GraphicsSettings. When the requested asset is already
 * the active one, it only logs a message.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace Caffeine.Runtime.Rendering
{
    public static class RenderPipelineUtils
    {
        public static void SetRenderPipeline(RenderPipelineAsset renderPipelineAsset)
        {
            if (renderPipelineAsset == GraphicsSettings.renderPipelineAsset)
            {
                Debug.Log("SAME RENDER PIPELINE");
                return;
            }

            // Null selects the built-in pipeline. The default is cleared only if one is set, and
            // the method returns without assigning anything.
            if (renderPipelineAsset == null)
            {
                if (GraphicsSettings.defaultRenderPipeline != null)
                {
                    // SRP-based project.
                    GraphicsSettings.defaultRenderPipeline = null;
                }
                return;
            }

            GraphicsSettings.defaultRenderPipeline = renderPipelineAsset;
        }
    }
}
