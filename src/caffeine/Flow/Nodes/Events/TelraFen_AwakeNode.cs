/*
 * Adds an Awake entry to the flow node menu, reusing base event behaviour unchanged.
 */
using UnityEngine;
using UnityEditor;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Events
{
    [CreateNodeMenu("Flow/Events/Awake")]
    public class TelraFen_AwakeNode : TelraFen_EventNode
    {
        
    }
}
