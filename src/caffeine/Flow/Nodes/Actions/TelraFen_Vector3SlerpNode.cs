/*
 * Node that spherically interpolates between a and b by t using Vector3.Slerp, treating both as
 * directions and blending their lengths linearly. Inputs connected in the graph replace the
 * serialized values before each evaluation.
 */
using System;
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Actions
{
    [Node.CreateNodeMenu("Flow/Actions/Vector3/Vector3 Slerp (a, b, t)")]
    public class TelraFen_Vector3SlerpNode : TelraFen_Node
    {
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public Vector3 a;
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public Vector3 b;
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public float t;

        [Output] public Vector3 Value;
        public Func<Vector3> OutputValue;
        public override Delegate GetDelegate(string fieldName) => OutputValue ??= GetValue;
        public Vector3 GetValue() { Main(); return Value; }

        public void Main() {
            if (GetInputPort("a").Connection != null) {
                a = GetInputValue<Vector3>("a", default(Vector3));
            }
            if (GetInputPort("b").Connection != null) {
                b = GetInputValue<Vector3>("b", default(Vector3));
            }
            if (GetInputPort("t").Connection != null) {
                t = GetInputValue<float>("t", 0);
            }

            // t is clamped to 0..1: with a (1,0,0), b (0,2,0) and t 0.5 the result points at 45°
            // with length 1.5; t of 2 gives b.
            Value = Vector3.Slerp(a, b, t);
        }
    }
}
