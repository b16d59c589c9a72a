using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Threading.Tasks;

namespace caffeine
{
    /// <summary>
    /// HTTP helpers shared by every service call: clients with the app's headers, DataContract
    /// JSON bodies, retries, and the Roadhog API address.
    /// </summary>
    static class HttpUtilities
    {
        private static readonly TimeSpan kRetryDelay = TimeSpan.FromMilliseconds(500);
        private static readonly DataContractJsonSerializerSettings kJsonSettings = new DataContractJsonSerializerSettings { UseSimpleDictionaryFormat = true };

        public static string BearerToken => "Bearer " + CaffeineUser.AccessToken;

        public static void SetStandardHeaders(IDictionary<string, string> headers)
        {
            headers["X-Client-Type"] = "windows";
            headers["X-Client-Version"] = App.Version;
        }

        public static HttpClient GetJsonHttpClient()
        {
            var client = new HttpClient();
            client.DefaultRequestHeaders.Accept.ParseAdd("application/json");
            var headers = new Dictionary<string, string>();
            SetStandardHeaders(headers);
            foreach (var (name, value) in headers)
            {
                client.DefaultRequestHeaders.TryAddWithoutValidation(name, value);
            }
            return client;
        }

        public static HttpClient GetAuthorizedHttpClient()
        {
            var client = GetJsonHttpClient();
            client.DefaultRequestHeaders.TryAddWithoutValidation("Authorization", BearerToken);
            if (!string.IsNullOrEmpty(CaffeineUser.Credential))
            {
                client.DefaultRequestHeaders.TryAddWithoutValidation("X-Credential", CaffeineUser.Credential);
            }
            return client;
        }

        public static HttpContent SerializeObject<T>(T obj)
        {
            using (var stream = new MemoryStream())
            {
                new DataContractJsonSerializer(obj.GetType(), kJsonSettings).WriteObject(stream, obj);
                return new StringContent(Encoding.UTF8.GetString(stream.ToArray()), Encoding.UTF8, "application/json");
            }
        }

        /// <summary>
        /// Returns the default value when the body is not JSON of type T.
        /// </summary>
        public static async Task<T> DeserializeResponseContent<T>(HttpResponseMessage response)
        {
            try
            {
                using (var stream = await response.Content.ReadAsStreamAsync())
                {
                    return (T)new DataContractJsonSerializer(typeof(T), kJsonSettings).ReadObject(stream);
                }
            }
            catch (SerializationException)
            {
                return default(T);
            }
        }

        /// <summary>
        /// Runs the operation up to attempts times until it returns true; an exception counts as
        /// a failed attempt.
        /// </summary>
        public static async Task<bool> OperationWithRetry(Func<Task<bool>> operation, uint attempts, string name = null)
        {
            for (uint attempt = 1; attempt <= attempts; attempt++)
            {
                try
                {
                    if (await operation())
                    {
                        return true;
                    }
                }
                catch (Exception e)
                {
                    Log.Error($"{name ?? "Operation"} attempt {attempt} failed: {e.Message}");
                }
                if (attempt < attempts)
                {
                    await Task.Delay(kRetryDelay);
                }
            }
            return false;
        }

        public static string RoadhogURL(string version, string path)
        {
            return AdjustEndpoint($"{AppConfig.SharedInstance.RoadhogHost}/{version}/{path}");
        }

        /// <summary>
        /// Replaces the scheme and host of url when AppConfig.EndpointHosts names its host, so the
        /// app can be pointed at another server. The rest of the text is kept as it is, unescaped,
        /// so a placeholder such as {0} can still be filled in.
        /// </summary>
        public static string AdjustEndpoint(string url)
        {
            if (Uri.TryCreate(url, UriKind.Absolute, out Uri uri) && AppConfig.SharedInstance.EndpointHosts.TryGetValue(uri.Host, out string host))
            {
                int rest = url.IndexOfAny(new[] { '/', '?', '#' }, url.IndexOf("://") + 3);
                return host.TrimEnd('/') + (rest < 0 ? string.Empty : url.Substring(rest));
            }
            return url;
        }

        public static void LaunchBrowser(string url)
        {
            Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
        }

        public static void LaunchBrowser(Uri url)
        {
            LaunchBrowser(url.AbsoluteUri);
        }

        [DataContract]
        private class RedirectResponse
        {
            [DataMember(Name = "redirect_url")]
            public string RedirectURL { get; set; }
        }

        /// <summary>
        /// Asks for the page where the user links the provider's account (twitter, facebook) to
        /// the signed-in user; null when it can't be had.
        /// </summary>
        public static async Task<string> RedirectURL(string provider)
        {
            using (var client = GetAuthorizedHttpClient())
            {
                var response = await client.PostAsync(RoadhogURL("v1", $"users/{CaffeineUser.User?.caid}/identities/{provider}"), SerializeObject(new object()));
                return response.IsSuccessStatusCode ? (await DeserializeResponseContent<RedirectResponse>(response))?.RedirectURL : null;
            }
        }

        public static async Task<bool> DisconnectIdentity(string provider)
        {
            using (var client = GetAuthorizedHttpClient())
            {
                var response = await client.DeleteAsync(RoadhogURL("v1", $"users/{CaffeineUser.User?.caid}/identities/{provider}"));
                if (response.IsSuccessStatusCode)
                {
                    await CaffeineUser.RefreshIdentities();
                }
                return response.IsSuccessStatusCode;
            }
        }
    }
}
