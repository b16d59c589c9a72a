/*
 * Builds a DELETE for one asset in the content service, chosen by the numeric Id in the path. It
 * sends no body.
 */
using Caffeine.Auth.Models;
using Caffeine.Runtime.Core.Models;

namespace Caffeine.Services.Content.Requests
{
    public class AssetDeleteRequest : Request<None, Asset>
    {
        #region Data Variables

        public long Id { get; set; }

        #endregion

        #region Request Elements

        public override RequestType Method => RequestType.Delete;

        public override ServiceType Service => ServiceType.Content;

        /// <summary>
        /// An Id that was never set is 0, which gives "/asset/0".
        /// </summary>
        public override string Route => $"/asset/{Id}";

        #endregion
    }
}
