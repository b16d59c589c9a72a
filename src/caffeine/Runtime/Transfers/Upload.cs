using Newtonsoft.Json;
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using UnityEngine;

namespace Caffeine.Runtime.Transfers
{
    /// <summary>
    /// Uploads a file as a multipart upload through presigned addresses: init, one PUT per part,
    /// then complete. The token passed to the token action resumes it through Continue.
    /// </summary>
    public class Upload : TransferBase
    {
        private static readonly HttpClient Client = new HttpClient();
        private UploadToken uploadToken;

        public Upload(string key, string filePath) : base(key, filePath)
        {
        }

        public async Task Start(Action<string> tokenAction)
        {
            TokenUpdate = tokenAction;
            error = false;

            var size = new FileInfo(filePath).Length;
            var init = await API.PresignedUploadInit(url);
            // Init, part and complete calls go to presigned addresses, so no bearer token is
            // attached.
            var initResponse = await Client.PostAsync(init.url, null, cancellationTokenSource.Token);
            initResponse.EnsureSuccessStatusCode();
            var initResult = FromXml<AWSUploadInitiateMultipartUploadResult>(await initResponse.Content.ReadAsStringAsync());

            // This is ceiling division with a floor of one part. For example, 25 MB with 10 MB
            // chunks gives 3 parts of 10, 10 and 5 MB. An empty file gets one part of size 0.
            var chunks = Math.Max(1, (size + chunkSizeDownload - 1) / chunkSizeDownload);
            uploadToken = new UploadToken
            {
                Key = url,
                UploadId = initResult.UploadId,
                Size = size,
                Parts = Enumerable.Range(0, (int)chunks).Select(i => new UploadTokenPart
                {
                    partNumber = i + 1,
                    start = i * chunkSizeDownload,
                    size = Math.Min(chunkSizeDownload, size - i * chunkSizeDownload)
                }).ToArray()
            };
            // The token is handed out before any part is sent, so a run that dies after init can
            // still resume through Continue.
            TokenUpdate?.Invoke(JsonConvert.SerializeObject(uploadToken));
            await Run();
        }

        /// <summary>
        /// Throws "Token is expired" when the service no longer knows the token's upload.
        /// </summary>
        public async Task Continue(string token, Action<string> tokenAction)
        {
            TokenUpdate = tokenAction;
            error = false;
            stop = false;
            uploadToken = JsonConvert.DeserializeObject<UploadToken>(token);

            // A fresh presign for the first open part, or for part 1 when all are done, is used as
            // the probe to see if the upload still exists.
            var firstOpen = uploadToken.Parts.FirstOrDefault(p => !p.complete) ?? uploadToken.Parts[0];
            if (await API.PresignedUploadPartCreate(uploadToken.Key, uploadToken.UploadId, firstOpen.partNumber) == null)
            {
                throw new Exception("Token is expired");
            }

            // The byte count is rebuilt from completed parts so progress resumes where the token
            // left off.
            bytesTransferred = uploadToken.Parts.Where(p => p.complete).Sum(p => p.size);
            Statistics.BytesTransferredTotal = bytesTransferred;
            await Run();
        }

        private async Task Run()
        {
            Started?.Invoke();
            Statistics.ExpectedBytes = uploadToken.Size;
            Statistics.Start();

            // Each pass walks the open parts in order and stops at the first failure. Any pass
            // that leaves a part open counts as one retry, so maxRetries bounds passes, not
            // attempts per part.
            while (uploadToken.Parts.Any(p => !p.complete) && totalRetries <= maxRetries && !stop && !cancel)
            {
                foreach (var part in uploadToken.Parts.Where(p => !p.complete))
                {
                    if (stop || cancel || !await SendPart(part))
                    {
                        break;
                    }
                }
                if (uploadToken.Parts.Any(p => !p.complete))
                {
                    totalRetries++;
                }
            }

            Statistics.Stop();
            if (cancel)
            {
                // Cancel aborts the upload on the service. Stop leaves it in place so Continue can
                // resume it.
                var abort = await API.PresignedUploadAbort(uploadToken.Key, uploadToken.UploadId);
                if (abort != null)
                {
                    await Client.DeleteAsync(abort.url);
                }
            }
            else if (!stop)
            {
                // Completion is attempted only when every part has an ETag.
                error = uploadToken.Parts.Any(p => !p.complete) || !await CompleteUpload();
                if (error)
                {
                    Error?.Invoke();
                }
            }
            // CallActions runs on every exit: success, error, stop and cancel.
            CallActions();
        }

        private async Task<bool> SendPart(UploadTokenPart part)
        {
            try
            {
                var presign = await API.PresignedUploadPartCreate(uploadToken.Key, uploadToken.UploadId, part.partNumber);
                // The whole part is held in memory, bounded by the chunk size.
                var bytes = new byte[part.size];
                using (var fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    fileStream.Seek(part.start, SeekOrigin.Begin);
                    await fileStream.ReadExactlyAsync(bytes, 0, bytes.Length);
                }

                // A null presign throws inside the try and counts as a failed part, not as a
                // crash.
                var response = await Client.PutAsync(presign.url, new ByteArrayContent(bytes), cancellationTokenSource.Token);
                response.EnsureSuccessStatusCode();
                // The ETag is kept per part because the complete request must list each part's
                // ETag with its number.
                part.eTag = response.Headers.ETag?.Tag;
                part.complete = true;

                Interlocked.Add(ref bytesTransferred, part.size);
                Interlocked.Add(ref Statistics.BytesTransferred, part.size);
                Interlocked.Add(ref Statistics.BytesTransferredTotal, part.size);
                // The token is re-sent after every part so a resume skips the parts already sent.
                TokenUpdate?.Invoke(JsonConvert.SerializeObject(uploadToken));
                // Max(1, …) keeps an empty file from giving 0/0, which is NaN.
                Progress?.Invoke(this, 100.0 * bytesTransferred / Math.Max(1, uploadToken.Size));
                return true;
            }
            catch (Exception ex)
            {
                Debug.Log(string.Format("Upload - Part {0} failed with exception {1}.", part.partNumber, ex));
                return false;
            }
        }

        private async Task<bool> CompleteUpload()
        {
            var presign = await API.PresignedUploadComplete(uploadToken.Key, uploadToken.UploadId);
            if (presign == null)
            {
                return false;
            }

            var request = new AWSUploadCompleteMultipartRequest
            {
                Part = uploadToken.Parts.Select(p => new AWSUploadCompleteMultipartRequestPart { ETag = p.eTag, PartNumber = p.partNumber }).ToArray()
            };
            // The serialized Part array turns into repeated <Part> elements under a
            // CompleteMultipartUpload root.
            var xml = JsonConvert.DeserializeXmlNode(JsonConvert.SerializeObject(request), "CompleteMultipartUpload").OuterXml;
            var response = await Client.PostAsync(presign.url, new StringContent(xml, System.Text.Encoding.UTF8, "application/xml"));
            if (!response.IsSuccessStatusCode)
            {
                return false;
            }

            // Completed is set and the token re-sent so a later resume sees the upload as
            // finished.
            uploadToken.Completed = true;
            TokenUpdate?.Invoke(JsonConvert.SerializeObject(uploadToken));
            return true;
        }

        /// <summary>
        /// Reads the storage service's XML answer into the matching model through its JSON form.
        /// </summary>
        private static T FromXml<T>(string xml)
        {
            var document = new XmlDocument();
            document.LoadXml(xml);
            // Passing true drops the root element's name, so its children map straight onto T's
            // members.
            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeXmlNode(document.DocumentElement, Newtonsoft.Json.Formatting.None, true));
        }
    }
}
