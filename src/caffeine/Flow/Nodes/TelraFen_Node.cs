using System.Linq;
using XNode;
using UnityEngine;
using UnityEngine.Events;

namespace Caffeine.Flow.Nodes
{
    /// <summary>
    /// A base class that all Flow nodes extend from.
    /// </summary>
    [CreateNodeMenu("")]
    public class TelraFen_Node : Node
    {

    }
}
