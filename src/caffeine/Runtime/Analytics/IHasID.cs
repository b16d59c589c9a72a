/*
 * Lets analytic objects expose a uint identifier in a uniform way.
 */
namespace Caffeine.Runtime.Analytics
{
    public interface IHasID
    {
        uint ID { get; }
    }
}
