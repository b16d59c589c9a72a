/*
 * Menu-registered OnDisable event node; all of its behaviour comes from its base class.
 */
using XNode;

namespace Caffeine.Flow.Nodes.Events
{
    [CreateNodeMenu("Flow/Events/OnDisable")]
    public class TelraFen_OnDisableNode : TelraFen_EventNode
    {
    }
}
