/*
 * Selects one of the three axes of a vector.
 */
namespace Caffeine.Flow.Nodes.Actions
{
    public enum VectorAxis
    {
        X,
        Y,
        Z,
    }
}
