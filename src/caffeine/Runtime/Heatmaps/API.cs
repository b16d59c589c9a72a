/*
 * Static wrappers that build heatmap service requests and send them through
 * Adapter.ProcessRequestAsync, reducing each response to its Success flag or its Value. When
 * CreateHeatmapAsync returns false, the upload queue keeps that item for another pass.
 */
using System.IO;
using System.Threading.Tasks;
using Caffeine.Auth.Models;
using Caffeine.Auth.Tools;
using Caffeine.Services;
using Caffeine.Services.Heatmaps.Requests;

namespace Caffeine.Runtime.Heatmaps
{
    public static class API
    {
        public static async Task<bool> CreateHeatmapAsync(Heatmap heatmap)
        {
            var request = new HeatmapCreateRequest { Heatmap = heatmap };
            var response = await Adapter.ProcessRequestAsync<Heatmap, None>(request);
            return response.Success;
        }
        
        public static async Task<Scene> CreateSceneAsync(Scene scene)
        {
            var request = new SceneCreateRequest { Scene = scene };
            var response = await Adapter.ProcessRequestAsync<Scene, Scene>(request);
            return response.Value;
        }
        
        public static async Task<bool> PutObjWithPathForScene(string filePath, Scene scene)
        {
            // A missing file returns false without sending any request.
            if (!File.Exists(filePath)) return false;
            
            var request = new ObjWithPathForSceneCreateRequest { FilePath = filePath, Scene = scene };
            var response = await Adapter.ProcessRequestAsync<string, None>(request);
            if(response.Success)
            {
                // The local file is deleted only after a successful upload, so a failed upload
                // leaves it in place for another try.
                File.Delete(filePath);
            }

            return response.Success;
        }
    }
}
