/*
 * Three input query modes: held, pressed down, or released.
 */
namespace Caffeine.Flow.Nodes.Input
{
    public enum GetInput
    {
        Get,
        GetDown,
        GetUp
    }
}
