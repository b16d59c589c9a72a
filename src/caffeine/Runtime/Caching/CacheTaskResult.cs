/*
 * Outcome of a Cache operation: the cache itself, a typed result, and an Error that Cache leaves
 * null on success.
 */
using Caffeine.Runtime.Core.Errors;

namespace Caffeine.Runtime.Caching
{

    public class CacheTaskResult<CacheT, ResultT>
    {
        public CacheT Cache;
        public Error Error;
        public ResultT Result;

        public CacheTaskResult(CacheT cache, ResultT result, Error error)
        {
            this.Cache = cache;
            this.Error = error;
            this.Result = result;
        }
    }
}
