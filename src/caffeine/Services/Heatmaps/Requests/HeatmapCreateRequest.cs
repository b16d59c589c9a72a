/*
 * Builds a POST to the heatmaps service's session route with the Heatmap set on the request as its
 * body. Its second type argument is None.
 */
using Caffeine.Auth.Models;
using Caffeine.Runtime.Heatmaps;

namespace Caffeine.Services.Heatmaps.Requests
{
    public class HeatmapCreateRequest : Request<Heatmap, None>
    {
        #region Data Variables

        public Heatmap Heatmap { get; set; }

        #endregion

        #region Request Elements

        public override RequestType Method => RequestType.Post;

        public override ServiceType Service => ServiceType.Heatmaps;

        public override string Route => $"/session";

        public override Heatmap Body => Heatmap;

        #endregion
    }
}
