/*
 * Distinguishes the start, end and ongoing phases of a hold.
 */
namespace Caffeine.Flow.Nodes.Events
{
    public enum HoldEventType
    {
        HoldStart,
        HoldEnd,
        Hold,
    }
}
