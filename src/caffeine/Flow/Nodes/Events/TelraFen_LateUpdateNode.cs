/*
 * Menu-registered Late Update event node; all of its behaviour comes from its base class.
 */
using XNode;

namespace Caffeine.Flow.Nodes.Events
{
    [CreateNodeMenu("Flow/Events/Late Update")]
    public class TelraFen_LateUpdateNode : TelraFen_EventNode
    {
    }
}
