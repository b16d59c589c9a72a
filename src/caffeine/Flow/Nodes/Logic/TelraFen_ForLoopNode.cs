/*
 * Runs a counted loop each time Main executes. The bounds and step come from connected inputs, or
 * else from the stored values. For each index value the node linked to body is fired after index
 * is updated, and downstream nodes read that value through the delegate from GetDelegate.
 */
using System;
using Caffeine.Flow.Nodes.Actions;
using XNode;
using UnityEngine;

namespace Caffeine.Flow.Nodes.Logic
{
    [CreateNodeMenu("Flow/Logic/For Loop")]
    public class TelraFen_ForLoopNode : TelraFen_UpdatableNode
    {
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public int first; // var first

        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public int last; // var last

        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public int step; // var step

        [Output] public int index; // var index
        
        [Output(connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict), SerializeField]
        public EventPort body;

        /// <summary>
        /// Resolved on the first Main call only. bodyNextInitialized then stays true, so the lookup
        /// is not repeated even when it found nothing.
        /// </summary>
        private TelraFen_UpdatableNode _nextBodyNode;
        private bool bodyNextInitialized;

        private Func<int> outIndex;
        /// <summary>
        /// Returns the same cached delegate for any field name.
        /// </summary>
        public override Delegate GetDelegate(string fieldName)
        {
            if (outIndex == null)
            {
                outIndex = OutIndex;
            }
            
            return outIndex;
        }

        public int OutIndex()
        {
            return index;
        }

        public override void Main()
        {
            if (!bodyNextInitialized)
            {
                _nextBodyNode = (TelraFen_UpdatableNode)GetOutputPort("body").Connection?.node;
                bodyNextInitialized = true;
            }
            
            NodePort firstPort = GetInputPort("first");
            NodePort firstConnection = firstPort.Connection;
            if (firstConnection != null)
            {
                first = GetInputValue("first", 0);
            }
            
            NodePort lastPort = GetInputPort("last");
            NodePort lastConnection = lastPort.Connection;
            if (lastConnection != null)
            {
                last = GetInputValue("last", 0);
            }
            
            NodePort stepPort = GetInputPort("step");
            NodePort stepConnection = stepPort.Connection;
            if (stepConnection != null)
            {
                step = GetInputValue("step", 0);
            }
            

            // Ascending case: first 0, last 10, step 3 fires body four times, with index 0, 3, 6
            // and 9. A step of 0 runs neither loop, and a step whose sign points away from last
            // runs nothing. If first equals last and step is positive, only this branch runs,
            // once.
            if (last >= first && step > 0)
            {
                for (int i = first; i <= last; i += step)
                {
                    // Written before Event so the body sees the current value. After the loop it
                    // holds the last visited value.
                    index = i;
                    if (_nextBodyNode != null && bodyNextInitialized)
                    {
                        _nextBodyNode.Event();
                    }
                }
            }

            // Descending case: first 5, last 0, step -2 visits 5, 3 and 1.
            if (last <= first && step < 0)
            {
                for (int i = first; i >= last; i += step)
                {
                    index = i;
                    if (_nextBodyNode != null && bodyNextInitialized)
                    {
                        _nextBodyNode.Event();
                    }
                }
            }
        }
    }
}
