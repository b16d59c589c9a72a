/*
 * Sends flow down one of two branches. When an event arrives, the node ANDs the values of its
 * connected boolean inputs and fires the node linked to True or the one linked to False. Both
 * branch targets are looked up from their output ports on first use and then cached.
 */
using System.Collections.Generic;
using Caffeine.Flow.Nodes.Actions;
using XNode;

namespace Caffeine.Flow.Nodes.Logic
{
    [CreateNodeMenu("Flow/Logic/Conditionals")]
    public class TelraFen_ConditionalsNode : TelraFen_UpdatableNode
    {
        [Input(backingValue = ShowBackingValue.Never, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict, dynamicPortList = true)]
        public List<bool> conditionals = new List<bool>();

        [Output(connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public EventPort True;

        [Output(connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public EventPort False;

        private TelraFen_UpdatableNode _trueNextNode;
        private TelraFen_UpdatableNode _falseNextNode;
        /// <summary>
        /// Resolved lazily from the True port's connection. Once a node is found it is kept, but
        /// while nothing is connected the lookup runs again on each access; False works the same
        /// way.
        /// </summary>
        private TelraFen_UpdatableNode TrueNextNode
        {
            get
            {
                if (_trueNextNode == null)
                {
                    _trueNextNode = (TelraFen_UpdatableNode)GetOutputPort("True").Connection?.node;
                }
                return _trueNextNode;
            }
        }

        private TelraFen_UpdatableNode FalseNextNode
        {
            get
            {
                if (_falseNextNode == null)
                {
                    _falseNextNode = (TelraFen_UpdatableNode)GetOutputPort("False").Connection?.node;
                }
                return _falseNextNode;
            }
        }
        
        public override void Main()
        {

        }

        /// <summary>
        /// Each list entry owns a dynamic port named "conditionals " plus its index. A port with no
        /// connection makes the result false and ends the loop, and a missing port is skipped. An
        /// empty list leaves condition true, so True fires. Example: inputs true, false, true give
        /// false. If the chosen branch has no node, nothing fires and the other branch is not
        /// tried.
        /// </summary>
        public override void Event()
        {
            if (!initialized) InitializeConnectedNodes();
            bool condition = true;
            for (int i = 0; i < conditionals.Count; i++)
            {
                string count = "conditionals " + i;
                NodePort p = GetPort(count);
                NodePort connection = p?.Connection;
                if (p != null && connection == null)
                {
                    condition = false;
                    break;
                }
                if (p != null && connection != null) condition &= p.GetInputValue<bool>();
            }
            if (condition && TrueNextNode != null)
            {
                Main();
                TrueNextNode.Event();
            }
            else if (!condition && FalseNextNode != null)
            {
                Main();
                FalseNextNode.Event();
            }
        }
    }
}
