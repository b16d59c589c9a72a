/*
 * Builds a POST to the content service's asset route. The AssetCreate model set on the request is
 * both its body and its first type argument, and Asset is the second type argument.
 */
using Caffeine.Runtime.Core.Models;

namespace Caffeine.Services.Content.Requests
{
    public class AssetCreateRequest : Request<AssetCreate, Asset>
    {
        #region Data Variables

        public AssetCreate AssetCreate { get; set; }

        #endregion

        #region Request Elements

        public override RequestType Method => RequestType.Post;

        public override ServiceType Service => ServiceType.Content;

        public override string Route => $"/asset";

        public override AssetCreate Body => AssetCreate;

        #endregion
    }
}
