/*
 * Reads one component of a connected Vector3 and outputs it as a float. The axis is picked by the
 * enum field. The output function is cached on the first GetDelegate call.
 */
using System;
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Get Axis")]
    public class TelraFen_GetAxisNode : TelraFen_Node
    {
        [XNode.NodeEnum]
        public VectorAxis axis;
        [Input(backingValue = ShowBackingValue.Never, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)]
        public Vector3 vector;
        [Output] public float value;


        public Func<float> OutputValue;
        public override Delegate GetDelegate(string fieldName)
        {
            return OutputValue ??= GetValue;
        }
        
        /// <summary>
        /// The input is read again on each call, and an unconnected port gives the zero vector. For
        /// example, axis Y with the input (1, 4, 9) returns 4.
        /// </summary>
        public float GetValue()
        {
            switch (axis)
            {
                case VectorAxis.X:
                    return GetInputValue("vector", default(Vector3)).x;
                case VectorAxis.Y:
                    return GetInputValue("vector", default(Vector3)).y;
                case VectorAxis.Z:
                    return GetInputValue("vector", default(Vector3)).z;
                default:
                    // Any axis value without a case returns 0.
                    return 0;
            }
        }

    }
}
