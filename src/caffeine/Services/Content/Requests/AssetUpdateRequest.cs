/*
 * Builds a PUT to the content service that replaces one asset, sending the Asset model as its
 * body.
 */
using Caffeine.Auth.Models;
using Caffeine.Runtime.Core.Models;

namespace Caffeine.Services.Content.Requests
{
    public class AssetUpdateRequest : Request<Asset, Asset>
    {
        #region Data Variables

        public Asset Asset { get; set; }

        #endregion

        #region Request Elements

        public override RequestType Method => RequestType.Put;

        public override ServiceType Service => ServiceType.Content;

        /// <summary>
        /// The id comes from the Asset itself, so Asset must be set before Route is read.
        /// </summary>
        public override string Route => $"/asset/{Asset.Id}";

        public override Asset Body => Asset;

        #endregion
    }
}
