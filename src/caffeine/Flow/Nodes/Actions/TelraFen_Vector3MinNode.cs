/*
 * Exposes Unity's component-wise Vector3.Min as a flow-graph node: each read of the output
 * re-reads the lhs and rhs ports and recomputes Value.
 */
using System;
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Actions
{
    [Node.CreateNodeMenu("Flow/Actions/Vector3/Vector3 Min (lhs, rhs)")]
    public class TelraFen_Vector3MinNode : TelraFen_Node
    {
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public Vector3 lhs;
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public Vector3 rhs;

        [Output] public Vector3 Value;
        public Func<Vector3> OutputValue;
        /// <summary>
        /// The same cached delegate is returned whatever fieldName is asked for, since Value is the
        /// only output declared here.
        /// </summary>
        public override Delegate GetDelegate(string fieldName) => OutputValue ??= GetValue;
        public Vector3 GetValue() { Main(); return Value; }

        public void Main() {
            if (GetInputPort("lhs").Connection != null) {
                lhs = GetInputValue<Vector3>("lhs", default(Vector3));
            }
            if (GetInputPort("rhs").Connection != null) {
                rhs = GetInputValue<Vector3>("rhs", default(Vector3));
            }

            // Each axis is compared on its own, so (1,5,-2) and (3,0,-4) give (1,0,-4).
            Value = Vector3.Min(lhs, rhs);
        }
    }
}
