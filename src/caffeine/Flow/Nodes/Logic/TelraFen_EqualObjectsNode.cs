/*
 * Outputs whether two Unity object inputs refer to the same object, computed on demand through a
 * delegate. Connected inputs overwrite the stored fields before the comparison, and if either
 * value is null the answer is false.
 */
using System;
using XNode;

namespace Caffeine.Flow.Nodes.Logic
{
    [CreateNodeMenu("Flow/Logic/Equal Objects")]
    public class TelraFen_EqualObjectsNode : TelraFen_Node
    {
        [Input(backingValue = ShowBackingValue.Never, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Inherited)]
        public UnityEngine.Object objectA;
        
        [Input(backingValue = ShowBackingValue.Never, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Inherited)]
        public UnityEngine.Object objectB;

        [Output(typeConstraint = TypeConstraint.Strict)]
        public bool equal;

        private Func<bool> equalOutput;
        /// <summary>
        /// Builds the delegate once and returns it for whatever field name is asked for.
        /// </summary>
        public override Delegate GetDelegate(string fieldName)
        {
            if (equalOutput == null) equalOutput = Equal;
            return equalOutput;
        }

        public bool Equal()
        {
            NodePort objAFloatPort = GetInputPort("objectA");
            NodePort objAConnection = objAFloatPort.Connection;
            // A field is refreshed only while its port is connected. After a disconnect it keeps
            // the last object read.
            if (objAConnection != null)
            {
                objectA = GetInputValue<UnityEngine.Object>("objectA");
            }
            
            NodePort objBPort = GetInputPort("objectB");
            NodePort objBConnection = objBPort.Connection;
            if (objBConnection != null)
            {
                objectB = GetInputValue<UnityEngine.Object>("objectB");
            }
            
            if (objectA != null && objectB != null)
            {
                // Uses Unity's overloaded == for objects.
                return objectA == objectB;
            }

            return false;
        }
    }
}
