/*
 * Cache whose value is a List<T> kept non-null: the constructor and DeleteAsync both reset
 * Contents to a new empty list, and the base result is returned unchanged.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Caffeine.Runtime.Caching
{
    public class CollectionCache <T> : Cache<List<T>>
    {
        public CollectionCache(){
            Initialize();
        }

        public void Initialize(){
            Contents = new List<T>();
        }

        public override async Task<CacheTaskResult<Cache<List<T>>, bool>> DeleteAsync()
        {
            var result = await base.DeleteAsync();
            Initialize();
            return result;
        }
    }
}
