/*
 * Wraps transfer endpoints as static async calls. Each method fills a request object from its
 * arguments, sends it through Adapter.ProcessRequestAsync with None as the request body type, and
 * returns the response's Value unchanged. Five methods return PresignDetails, for a download or
 * for steps of a multipart upload keyed by the object key and an uploadId. GetSize reads
 * FileDetails instead and returns only its contentLength. No state is kept between calls, so the
 * caller has to carry any uploadId from one call to the next.
 */
using Caffeine.Auth.Models;
using Caffeine.Services;
using Caffeine.Services.Transfers.Requests;
using System;
using System.Threading.Tasks;

namespace Caffeine.Runtime.Transfers
{
    public static class API
    {
        public static async Task<PresignDetails> GetPresignedDownload(string key)
        {
            DownloadGetRequest request = new DownloadGetRequest() { Key = key };

            Response<PresignDetails> response = await Adapter.ProcessRequestAsync<None, PresignDetails>(request);
            return response.Value;
        }

        public static async Task<PresignDetails> PresignedUploadAbort(string key, string uploadId)
        {
            UploadAbortRequest request = new UploadAbortRequest() { Key = key, UploadId = uploadId};

            Response<PresignDetails> response = await Adapter.ProcessRequestAsync<None, PresignDetails>(request);
            return response.Value;
        }

        /// <summary>
        /// partNumber is passed through as given, with no range check here.
        /// </summary>
        public static async Task<PresignDetails> PresignedUploadPartCreate(string key, string uploadId, int partNumber)
        {
            UploadPartRequest request = new UploadPartRequest() { Key = key, UploadId = uploadId, PartNumber = partNumber};

            Response<PresignDetails> response = await Adapter.ProcessRequestAsync<None, PresignDetails>(request);
            return response.Value;
        }

        public static async Task<PresignDetails> PresignedUploadComplete(string key, string uploadId)
        {
            UploadCompleteRequest request = new UploadCompleteRequest() { Key = key, UploadId = uploadId };

            Response<PresignDetails> response = await Adapter.ProcessRequestAsync<None, PresignDetails>(request);            
            return response.Value;
        }

        public static async Task<PresignDetails> PresignedUploadInit(string key)
        {
            UploadInitRequest request = new UploadInitRequest() { Key = key };

            Response<PresignDetails> response = await Adapter.ProcessRequestAsync<None, PresignDetails>(request);
            return response.Value;
        }

        /// <summary>
        /// Returns the size in bytes from the FileDetails reply and drops its other fields.
        /// </summary>
        public static async Task<long> GetSize(string key)
        {
            FileDetailsGetRequest request = new FileDetailsGetRequest() { Key = key };

            Response<FileDetails> response = await Adapter.ProcessRequestAsync<None, FileDetails>(request);
            return response.Value.contentLength;
        }
    }
}
