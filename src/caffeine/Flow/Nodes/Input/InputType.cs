/*
 * Classifies an input as pressed down, held, or released.
 */
namespace Caffeine.Flow.Nodes.Input
{
    public enum InputType
    {
        Down,
        Hold,
        Up,
    }
}
