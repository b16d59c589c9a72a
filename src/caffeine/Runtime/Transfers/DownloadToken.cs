/*
 * Serializable resume state for one download: the URL, total size and the byte-range parts with
 * their progress.
 */
using System;
namespace Caffeine.Runtime.Transfers
{
    [Serializable]
    public class DownloadToken
    {
        public string Url;
        public long Size;
        public DownloadTokenPart[] Parts;

        /// <summary>
        /// True only when every part is complete, so an empty Parts array counts as complete.
        /// </summary>
        public bool Complete()
        {
            var result = true;
            foreach(var p in this.Parts)
            {
                if(!p.complete)
                {
                    result = false;
                    break;
                }
            }

            return result;
        }
    }
    [Serializable]
    public class DownloadTokenPart
    {
		public long start;
		public long size;
		public bool complete;
        public long bytesTransferred = 0;
    }
}
