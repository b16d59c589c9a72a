using System;

namespace Caffeine.Runtime.Transfers
{
    /// <summary>
    /// Plain models whose field names match the multipart upload response and request elements.
    /// </summary>
    class AWSUploadInitiateMultipartUploadResult
    {
        public string Bucket;
        /// <summary>
        /// The ID for the initiated multipart upload.
        /// </summary>
        public string UploadId;
        /// <summary>
        /// The key of the object for which the multipart upload was initiated.
        /// </summary>
        public string Key;
    }

    class AWSUploadCompleteMultipartRequest
    {
        /// <summary>
        /// Array of uploaded parts.
        /// </summary>
        public AWSUploadCompleteMultipartRequestPart[] Part;
    }

    /// <summary>
    /// Completion pairs each part number with the ETag returned when that part was uploaded.
    /// </summary>
    class AWSUploadCompleteMultipartRequestPart
    {
        /// <summary>
        /// Entity tag returned when the part was uploaded.
        /// </summary>
        public string ETag;
        /// <summary>
        /// Part number that identifies the part.
        /// </summary>
        public int PartNumber;
    }

    class AWSUploadCompleteMultipartResponse
    {
        /// <summary>
        /// The URI that identifies the newly created object.
        /// </summary>
        public string Location;
        /// <summary>
        /// The name of the bucket that contains the newly created object.
        /// </summary>
        public string Bucket;
        /// <summary>
        /// The object key for the newly created object.
        /// </summary>
        public string Key;
        /// <summary>
        /// The entity tag that identifies the newly created object's data.
        /// </summary>
        public string ETag;
    }
}
