/*
 * Menu-registered OnDestroy event node; all of its behaviour comes from its base class.
 */
using XNode;

namespace Caffeine.Flow.Nodes.Events
{
    [CreateNodeMenu("Flow/Events/OnDestroy")]
    public class TelraFen_OnDestroyNode : TelraFen_EventNode
    {
    }
}
