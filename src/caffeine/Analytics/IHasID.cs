/*
 * Lets any implementing type expose a read-only unsigned numeric identifier.
 */
namespace Caffeine.Analytics
{
    public interface IHasID
    {
        uint ID { get; }
    }
}
