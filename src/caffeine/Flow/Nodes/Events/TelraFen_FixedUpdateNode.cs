/*
 * Menu-registered FixedUpdate event node; all of its behaviour comes from its base class.
 */
using XNode;

namespace Caffeine.Flow.Nodes.Events
{
    [CreateNodeMenu("Flow/Events/FixedUpdate")]
    public class TelraFen_FixedUpdateNode : TelraFen_EventNode
    {
    }
}
