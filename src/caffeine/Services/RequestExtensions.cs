using System.Threading.Tasks;

namespace Caffeine.Services
{
    /// <summary>
    /// Lets a request send itself through Adapter.
    /// </summary>
    public static class RequestExtensions
    {
        public static Task<Response<TResponse>> PerformAsync<TRequest, TResponse>(this Request<TRequest, TResponse> request)
            => Adapter.ProcessRequestAsync(request);
    }
}
