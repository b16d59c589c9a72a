/*
 * Holds a cached value; Refresh runs asynchronously and returns a provider, value and bool result.
 */
using System.Threading.Tasks;

namespace Caffeine.Runtime.Caching
{
	public interface ICacheProvider<T>
	{
		public T Cache { get; set; }

		public Task<CacheProviderTaskResult<ICacheProvider<T>, T, bool>> Refresh();
	}
}
