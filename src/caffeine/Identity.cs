/*
 * Identity describes one linked provider account of a user. Its static IdentitiesForUser fetches
 * the array of identities for a caid from the v1 users/{caid}/identities endpoint and deserializes
 * it.
 */
using System.Net.Http;
using System.Runtime.Serialization;
using System.Threading.Tasks;

namespace caffeine
{
    [DataContract]
    public class Identity
    {
        public static async Task<Identity[]> IdentitiesForUser(string caid) {
            // The client is disposed only when the method returns, which is after deserialization
            // has read the response body.
            using (HttpClient client = HttpUtilities.GetAuthorizedHttpClient()) {
                string url = HttpUtilities.RoadhogURL("v1", $"users/{caid}/identities");
                HttpResponseMessage response = null;
                // The lambda stores each attempt's response in the captured variable. This lets
                // the content be deserialized after OperationWithRetry reports success.
                if(await HttpUtilities.OperationWithRetry(async () => {
                    response = await client.GetAsync(url).ConfigureAwait(false);
                    return response.IsSuccessStatusCode;
                }, 1, "Fetch users identities")) {
                    return await HttpUtilities.DeserializeResponseContent<Identity[]>(response);
                }
                // Null rather than an empty array means the request never succeeded, so callers
                // must test for null.
                return null;
            }
        }

        [DataMember(Name = "uid")]
		public string UID { get; set; }

        [DataMember(Name = "provider")]
		public string Provider { get; set; }

        [DataMember(Name = "display_name")]
		public string DisplayName { get; set; }

        [DataMember(Name = "reauthorize")]
		public bool Reauthorize { get; set; }
	}
}
