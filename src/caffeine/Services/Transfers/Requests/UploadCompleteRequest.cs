/*
 * Builds the GET for the complete step of the presigned upload routes. It carries the same Key and
 * UploadId as the part and abort requests.
 */
using Caffeine.Auth.Models;
using Caffeine.Runtime.Transfers;

namespace Caffeine.Services.Transfers.Requests
{
    public class UploadCompleteRequest : Request<None, PresignDetails>
    {
        #region Data Variables

        public string Key { get; set; }
        public string UploadId { get; set; }

        #endregion

        #region Request Elements

        public override RequestType Method => RequestType.Get;

        public override ServiceType Service => ServiceType.Transfers;

        public override string Route => $"/presign-upload/complete/{Key}/{UploadId}";

        #endregion
    }
}
