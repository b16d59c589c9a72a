/*
 * Node computing the component-wise product of a and b with Vector3.Scale, refreshing inputs from
 * any connected ports on each evaluation.
 */
using System;
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Actions
{
    [Node.CreateNodeMenu("Flow/Actions/Vector3/Vector3 Scale (a, b)")]
    public class TelraFen_Vector3ScaleNode : TelraFen_Node
    {
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public Vector3 a;
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public Vector3 b;

        [Output] public Vector3 Value;
        public Func<Vector3> OutputValue;
        /// <summary>
        /// The cached delegate ignores fieldName and always wraps GetValue.
        /// </summary>
        public override Delegate GetDelegate(string fieldName) => OutputValue ??= GetValue;
        public Vector3 GetValue() { Main(); return Value; }

        public void Main() {
            if (GetInputPort("a").Connection != null) {
                a = GetInputValue<Vector3>("a", default(Vector3));
            }
            if (GetInputPort("b").Connection != null) {
                b = GetInputValue<Vector3>("b", default(Vector3));
            }

            // Each axis is multiplied on its own: (2,3,4) and (0.5,2,-1) give (1,6,-4), unlike a
            // dot or cross product.
            Value = Vector3.Scale(a, b);
        }
    }
}
