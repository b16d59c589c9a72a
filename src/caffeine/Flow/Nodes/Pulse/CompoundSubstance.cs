/*
 * Three substance choices, including blood and saline.
 */
namespace Caffeine.Flow.Nodes.Pulse
{
    public enum CompoundSubstance
    {
        Blood,
        Saline,
        PackedRBC
    }
}
