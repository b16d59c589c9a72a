/*
 * Menu-registered Start event node; all of its behaviour comes from its base class.
 */
using XNode;

namespace Caffeine.Flow.Nodes.Events
{
    [CreateNodeMenu("Flow/Events/Start")]
    public class TelraFen_StartNode : TelraFen_EventNode
    {
    }
}
