/*
 * Builds the GET for one part of a presigned upload, naming the Key, UploadId and part number in
 * the path.
 */
using Caffeine.Auth.Models;
using Caffeine.Runtime.Transfers;

namespace Caffeine.Services.Transfers.Requests
{
    public class UploadPartRequest : Request<None, PresignDetails>
    {
        #region Data Variables

        public string Key { get; set; }
        public string UploadId { get; set; }
        public int PartNumber { get; set; }

        #endregion

        #region Request Elements

        public override RequestType Method => RequestType.Get;

        public override ServiceType Service => ServiceType.Transfers;

        /// <summary>
        /// For Key "scene.obj", UploadId "u1" and PartNumber 3, the route is
        /// "/presign-upload/part/scene.obj/u1/3".
        /// </summary>
        public override string Route => $"/presign-upload/part/{Key}/{UploadId}/{PartNumber}";

        #endregion
    }
}
