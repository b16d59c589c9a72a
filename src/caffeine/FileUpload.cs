/*
 * Uploads content to cloud storage in two steps. First it posts the target path to the server with
 * an authorized client to get a signed URL and form fields. Then it posts a multipart form holding
 * those fields and the file to that URL. The first step runs inside
 * HttpUtilities.OperationWithRetry with argument 1. Failures are logged and reported as false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Threading.Tasks;
using System.Net.Http;
using System.Net.Http.Headers;

namespace caffeine
{
    //
    // Methods for uploading files to AWS.
    class FileUpload
    {
        //
        // Ask the server for the signed fields to use, then upload the file with them.
        //
        internal static async Task<bool> UploadContent (string path, string filename, HttpContent data) {
            return await HttpUtilities.OperationWithRetry(async () =>
            {
                using (HttpClient httpClient = HttpUtilities.GetAuthorizedHttpClient())
                {
                    // asks the server for the host and form fields to include in the upload process along with the requested filename
                    String amazonFieldsUrl = HttpUtilities.RoadhogURL("v1", "upload/signed-fields");
                    var keyValues = new Dictionary<string, string>
                    {
                        { "path", path+"/"+filename }
                    };
                    var jsonKeyValues = HttpUtilities.SerializeObject(keyValues);
                    HttpResponseMessage response = await httpClient.PostAsync(amazonFieldsUrl, jsonKeyValues);
                    if (!response.IsSuccessStatusCode)
                    {
                        // Fallback text for the log when the error response has no body.
                        String result = "UNKNOWN REASON";
                        if (response.Content != null)
                        {
                            result = await response.Content.ReadAsStringAsync();
                        }
                        Log.Error($"Unable to determine signed upload data for data file [{response.StatusCode}] [{result}]");
                        return false;
                    }
                    else {
                        UploadFields uploadFields = await HttpUtilities.DeserializeResponseContent<UploadFields>(response);
                        // Calls the four-argument overload with the signed fields; its result
                        // becomes this attempt's result.
                        return await UploadContent(path, filename, data, uploadFields);
                    }
                }
            }, 1);
        } // UploadContent

        //
        // Provided an AWS key value pair and a data stream for the HTTP POST, upload a file to the cloud.
        // Clients must specify the file name
        internal static async Task<bool> UploadContent(string path, string filename, HttpContent data, UploadFields uploadFields)
        {
            using (MultipartFormDataContent multipart = new MultipartFormDataContent())
            {
                using (HttpClient client = HttpUtilities.GetJsonHttpClient())
                {
                    try
                    {
                        // Each signed field becomes a text/plain part named by its key, all of
                        // them added before the file part.
                        foreach (string key in uploadFields.Fields.Keys)
                        {
                            var sc = new StringContent(uploadFields.Fields[key]);
                            sc.Headers.ContentType = new MediaTypeHeaderValue("text/plain");

                            multipart.Add(sc, key);
                        }

                        var requestUri = uploadFields.URL;

                        // The file part is added last, after all signed fields, as storage form
                        // uploads of this kind expect.
                        multipart.Add(data, "file", filename);

                        HttpResponseMessage response = await client.PostAsync(requestUri, multipart);
                        if (!response.IsSuccessStatusCode)
                        {
                            Log.Error($"Failed to update file named [{filename}] image. HTTP Response [{response}].");
                            return false;
                        }
                        Log.Debug("COMPLETED " + filename);
                    } catch (Exception e)
                    {
                        Log.Error($"Failed to upload file named [{filename}], exception [{e}].");
                        return false;
                    }
                }// client
            }// multipart
            return true;
        }// UploadContent

        /// <summary>
        /// Serializes with the object's runtime type, so the JSON carries derived members; a null
        /// obj throws here.
        /// </summary>
        internal static async Task<bool> UploadDataContractObject<T>(string path, string filename, T obj)
        {
            using (var stream = new MemoryStream())
            {
                new DataContractJsonSerializer(obj.GetType()).WriteObject(stream, obj);
                // Rewinds the stream so StreamContent reads the JSON from the start; the await
                // sits inside the using, so the stream lives until the upload ends.
                stream.Seek(0, SeekOrigin.Begin);
                StreamContent data = new StreamContent(stream);
                return await FileUpload.UploadContent(path, filename, data);
            }
        }
    }// FileUpload

    /// <summary>
    /// Maps the server's "url" and "fields" JSON keys used by the multipart upload.
    /// </summary>
    [DataContract]
    public class UploadFields
    {
        [DataMember(Name = "url")]
        public string URL { get; set; }

        [DataMember(Name = "fields")]
        public Dictionary<string, string> Fields { get; set; }
    } // class
} // namespace
