/*
 * Unity lifecycle callback names, from Awake through LateUpdate.
 */
namespace Caffeine.Flow.Nodes.Actions
{
    public enum LifeCycle
    {
        Awake,
        Start,
        Update,
        FixedUpdate,
        LateUpdate
    }
}
