/*
 * Node returning Vector3.Normalize of its single input, evaluated lazily whenever the output is
 * read.
 */
using System;
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Actions
{
    [Node.CreateNodeMenu("Flow/Actions/Vector3/Vector3 Normalize (value)")]
    public class TelraFen_Vector3NormalizeNode : TelraFen_Node
    {
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public Vector3 value;

        [Output] public Vector3 Value;
        public Func<Vector3> OutputValue;
        public override Delegate GetDelegate(string fieldName) => OutputValue ??= GetValue;
        /// <summary>
        /// Calls Main on every read, so the output is never a stale stored result.
        /// </summary>
        public Vector3 GetValue() { Main(); return Value; }

        public void Main() {
            if (GetInputPort("value").Connection != null) {
                value = GetInputValue<Vector3>("value", default(Vector3));
            }

            // (3,0,4) becomes (0.6,0,0.8); a zero or tiny vector yields Vector3.zero instead of a
            // division by zero.
            Value = Vector3.Normalize(value);
        }
    }
}
