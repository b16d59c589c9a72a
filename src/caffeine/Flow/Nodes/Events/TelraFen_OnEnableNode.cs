/*
 * Menu-registered OnEnable event node; all of its behaviour comes from its base class.
 */
using XNode;

namespace Caffeine.Flow.Nodes.Events
{
    [CreateNodeMenu("Flow/Events/OnEnable")]
    public class TelraFen_OnEnableNode : TelraFen_EventNode
    {
    }
}
