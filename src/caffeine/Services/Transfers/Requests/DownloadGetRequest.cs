/*
 * Builds a GET to the transfers service for a file's presigned download, with the file key in the
 * path.
 */
using Caffeine.Auth.Models;
using Caffeine.Runtime.Transfers;

namespace Caffeine.Services.Transfers.Requests
{
    public class DownloadGetRequest : Request<None, PresignDetails>
    {
        #region Data Variables

        public string Key { get; set; }

        #endregion

        #region Request Elements

        public override RequestType Method => RequestType.Get;

        public override ServiceType Service => ServiceType.Transfers;

        /// <summary>
        /// Key is inserted as-is, so a key containing "/" adds path segments. For example,
        /// "a/b.obj" gives "/file/a/b.obj/presign-download".
        /// </summary>
        public override string Route => $"/file/{Key}/presign-download";

        #endregion
    }
}
