/*
 * Builds the GET that starts the presigned upload routes for a Key. Unlike the later steps it
 * takes no UploadId, and it declares PresignDetails as its second type argument.
 */
using Caffeine.Auth.Models;
using Caffeine.Runtime.Transfers;

namespace Caffeine.Services.Transfers.Requests
{
    public class UploadInitRequest : Request<None, PresignDetails>
    {

        #region Data Variables


        public string Key { get; set; }

        #endregion

        #region Request Elements

        public override RequestType Method => RequestType.Get;

        public override ServiceType Service => ServiceType.Transfers;

        public override string Route => $"/presign-upload/init/{Key}";

        #endregion
    }
}
