/*
 * Plain single-value cache that inherits all Cache behaviour unchanged.
 */
namespace Caffeine.Runtime.Caching
{

    public class RecordCache <T> : Cache<T>
    {
    }
}
