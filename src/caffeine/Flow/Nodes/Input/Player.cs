/*
 * Chooses between an XR player and a screen-based player.
 */
namespace Caffeine.Flow.Nodes.Input
{
    public enum Player
    {
        XR,
        Screen
    }
}
