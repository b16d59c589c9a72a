using Caffeine.Auth.Tools;
using Caffeine.Runtime.Core.Errors;
using Caffeine.Services;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace Caffeine.Runtime.Core.Utilities
{
    /// <summary>
    /// HTTP transport behind Adapter: sends JSON with the session's bearer token (or the request's
    /// own credential) and parses the body into Response.Value. Failed statuses of requests sent with the
    /// session's token raise ApiErrorOcurred.
    /// </summary>
    public static class API
    {
        /// <summary>
        /// Environment variable that points the fixed config service address at another host.
        /// </summary>
        public const string ConfigAddressVariable = "CAFFEINE_CONFIG_URI";
        /// <summary>
        /// Only URIs that begin with this exact string are redirected. StartsWith(string) as called
        /// here compares culture-sensitively.
        /// </summary>
        private const string FixedConfigAddress = "https://config.api.service.example";

        /// <summary>
        /// One client is shared by every call so connections are reused, not opened per request.
        /// </summary>
        private static readonly HttpClient Client = new HttpClient();

        public static event EventHandler<Error> ApiErrorOcurred;

        public static Task<Response<T>> AdapterGetAsync<T>(string uri, bool requiresAuthentication, string authentication)
            => SendAsync<T>(HttpMethod.Get, uri, null, requiresAuthentication, authentication);

        public static Task<Response<T>> AdapterDeleteAsync<T>(string uri, bool requiresAuthentication, string authentication)
            => SendAsync<T>(HttpMethod.Delete, uri, null, requiresAuthentication, authentication);

        public static Task<Response<T>> AdapterPostAsync<T>(string uri, object body, bool requiresAuthentication, string authentication)
            => SendAsync<T>(HttpMethod.Post, uri, body, requiresAuthentication, authentication);

        public static Task<Response<T>> AdapterPutAsync<T>(string uri, object body, bool requiresAuthentication, string authentication)
            => SendAsync<T>(HttpMethod.Put, uri, body, requiresAuthentication, authentication);

        private static async Task<Response<T>> SendAsync<T>(HttpMethod method, string uri, object body, bool requiresAuthentication, string authentication)
        {
            var configAddress = Environment.GetEnvironmentVariable(ConfigAddressVariable);
            if (!string.IsNullOrEmpty(configAddress) && uri.StartsWith(FixedConfigAddress))
                uri = configAddress.TrimEnd('/') + uri.Substring(FixedConfigAddress.Length);

            // A session token within a minute of expiry is refreshed before a signed-in request.
            if (requiresAuthentication && authentication == null)
                await Session.IsValidAsync();

            using var message = new HttpRequestMessage(method, uri);
            // An explicit credential wins even when requiresAuthentication is false. A signed-out
            // session with no access token sends no header.
            var token = authentication ?? (requiresAuthentication ? Session.JwtToken?.AccessToken : null);
            if (token != null)
                message.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
            if (body != null)
                message.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");

            // A network failure throws from here and is not caught. Only status codes and JSON
            // errors come back inside Response.
            var result = await Client.SendAsync(message);
            var response = new Response<T> { Result = result };
            if (!result.IsSuccessStatusCode)
            {
                // Only failures under the session's own token raise the event. Failures under an
                // explicit credential or with no token are returned quietly, with Value left at
                // default.
                if (token != null && authentication == null)
                    ApiErrorOcurred?.Invoke(uri, ErrorFor((int)result.StatusCode));
                return response;
            }
            try
            {
                var json = await result.Content.ReadAsStringAsync();
                response.Value = JsonConvert.DeserializeObject<T>(json);
            }
            catch (JsonException e)
            {
                // A body that is not valid JSON returns with Exception set and Value left at
                // default, not with a throw.
                response.Exception = e;
            }
            return response;
        }

        /// <summary>
        /// Statuses without a dedicated type keep their number in UnknownError.Code.
        /// </summary>
        private static Error ErrorFor(int status) => status switch
        {
            400 => new HttpBadRequestError(),
            401 => new HttpUnathorizedError(),
            403 => new HttpForbiddenError(),
            404 => new HttpNotFoundError(),
            408 => new HttpRequestTimeOutError(),
            500 => new HttpInternalServerError(),
            502 => new HttpBadGatewayError(),
            503 => new HttpServiceUnavailableError(),
            504 => new HttpGatewayTimeoutError(),
            _ => new UnknownError { Code = status }
        };
    }
}
