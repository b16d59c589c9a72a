using System.Threading.Tasks;
using Caffeine.Runtime.Core.Models;
using Caffeine.Services;
using Caffeine.Auth.Models;
using Caffeine.Services.Content.Requests;

namespace Caffeine.Editor
{
    /// <summary>
    /// Deletes an asset from the content service, as RapidSyncAssetExt.UpdateAssetAsync updates one.
    /// </summary>
    public static class AssetDeleteExt
    {
        public static async Task<bool> DeleteAssetAsync(this Asset asset)
        {
            AssetDeleteRequest request = new AssetDeleteRequest() { Id = asset.Id };
            Response<Asset> response = await Adapter.ProcessRequestAsync<None, Asset>(request);
            return response.Success;
        }
    }
}
