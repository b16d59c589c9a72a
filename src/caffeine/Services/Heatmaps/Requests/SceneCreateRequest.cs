/*
 * Builds a POST to the heatmaps service's scene route with the Scene as its body. Scene is also
 * its second type argument.
 */
using Caffeine.Auth.Models;
using Caffeine.Runtime.Heatmaps;

namespace Caffeine.Services.Heatmaps.Requests
{
    public class SceneCreateRequest : Request<Scene, Scene>
    {
        #region Data Variables

        public Scene Scene { get; set; }

        #endregion

        #region Request Elements

        public override RequestType Method => RequestType.Post;

        public override ServiceType Service => ServiceType.Heatmaps;

        public override string Route => $"/scene";

        public override Scene Body => Scene;

        #endregion
    }
}
