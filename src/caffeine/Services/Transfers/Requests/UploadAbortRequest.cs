/*
 * Builds the abort step of the presigned upload routes, naming the file Key and the UploadId in
 * the path.
 */
using Caffeine.Auth.Models;
using Caffeine.Runtime.Transfers;

namespace Caffeine.Services.Transfers.Requests
{
    public class UploadAbortRequest : Request<None, PresignDetails>
    {
        #region Data Variables

        public string Key { get; set; }
        public string UploadId { get; set; }

        #endregion

        #region Request Elements

        /// <summary>
        /// It uses GET with no body, like every transfers request here.
        /// </summary>
        public override RequestType Method => RequestType.Get;

        public override ServiceType Service => ServiceType.Transfers;

        public override string Route => $"/presign-upload/abort/{Key}/{UploadId}";

        #endregion
    }
}
