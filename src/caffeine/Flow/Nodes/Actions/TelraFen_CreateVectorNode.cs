/*
 * Builds a Vector3 from three float inputs whenever the output is read through the delegate. The
 * delegate is made on the first GetDelegate call and cached after that. Each input takes at most
 * one link, because new links override old ones, and an unconnected axis reads as 0. For example,
 * x = 1 and z = 2 give (1, 0, 2).
 */
using System;
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Create Vector3")]
    public class TelraFen_CreateVectorNode : TelraFen_Node
    {
        [Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Never, connectionType = ConnectionType.Override)]
        public float x;
        [Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Never, connectionType = ConnectionType.Override)]
        public float y;
        [Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Never, connectionType = ConnectionType.Override)]
        public float z;
        [Output(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Never)] public Vector3 output;

        private Func<Vector3> outputValue;
        public override Delegate GetDelegate(string fieldName)
        {
            // Returns the same cached function whatever field name is asked for.
            return outputValue ??= VectorValue;
        }
        
        public Vector3 VectorValue()
        {
            var x = GetInputValue("x", 0f);
            var y = GetInputValue("y", 0f);
            var z = GetInputValue("z", 0f);
            return new Vector3(x, y, z);
        }

    }
}
