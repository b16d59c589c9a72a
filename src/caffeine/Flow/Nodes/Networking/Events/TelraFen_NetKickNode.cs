/*
 * Adds a networked updatable node to the Flow/Networking menu, with no ports or fields of its own.
 */
using Caffeine.Flow.Nodes.Networking.Events;
using XNode;

namespace Caffeine.Flow.Nodes.Networking.Events {
    [Node.CreateNodeMenu ("Flow/Networking/Net Kick")]
    public class TelraFen_NetKickNode : TelraFen_NetUpdatableNode {
        public override void Main () {}

        public override void InitNetNode () {}
    }
}
