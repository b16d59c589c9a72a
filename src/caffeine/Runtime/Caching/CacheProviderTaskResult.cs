/*
 * Bundles the provider and cache that an operation ran against with its typed result and an Error,
 * like CacheTaskResult plus one provider field.
 */
using Caffeine.Runtime.Core.Errors;

namespace Caffeine.Runtime.Caching
{
    public class CacheProviderTaskResult<CacheProviderT, CacheT, ResultT>
    {
        public CacheProviderT CacheProvider;
        public CacheT Cache;
        public Error Error;
        public ResultT Result;

        public CacheProviderTaskResult(CacheProviderT cacheProvider, CacheT cache, ResultT result, Error error)
        {
            this.CacheProvider = cacheProvider;
            this.Cache = cache;
            this.Error = error;
            this.Result = result;
        }
    }
}
