using System;
using System.Linq;

namespace Caffeine.Runtime.Transfers
{
    /// <summary>
    /// Resume point of a multipart upload: the upload id and, per part, its range and ETag.
    /// </summary>
    [Serializable]
    public class UploadToken
    {
        public string Key;
        public string UploadId;
        public long Size;
        public bool Completed;
        public UploadTokenPart[] Parts;

        /// <summary>
        /// True once every part is sent and the upload was completed on the server.
        /// </summary>
        public bool Complete()
        {
            return Completed && Parts.All(p => p.complete);
        }
    }

    [Serializable]
    public class UploadTokenPart
    {
        public int partNumber;
        public long start;
        public long size;
        public string eTag;
        public bool complete;
    }
}
