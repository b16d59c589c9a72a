/*
 * Node wrapping Vector3.RotateTowards: it turns current toward target by at most maxRadiansDelta
 * while changing its length by at most maxMagnitudeDelta. Each read of Value first copies any
 * connected port values into the four serialized inputs, then recomputes.
 */
using System;
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Actions
{
    [Node.CreateNodeMenu("Flow/Actions/Vector3/Vector3 RotateTowards (current, target, maxRadiansDelta, maxMagnitudeDelta)")]
    public class TelraFen_Vector3RotateTowardsNode : TelraFen_Node
    {
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public Vector3 current;
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public Vector3 target;
        /// <summary>
        /// The angle limit is in radians, not degrees, as the Unity call below expects.
        /// </summary>
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public float maxRadiansDelta;
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public float maxMagnitudeDelta;

        [Output] public Vector3 Value;
        public Func<Vector3> OutputValue;
        public override Delegate GetDelegate(string fieldName) => OutputValue ??= GetValue;
        public Vector3 GetValue() { Main(); return Value; }

        public void Main() {
            if (GetInputPort("current").Connection != null) {
                current = GetInputValue<Vector3>("current", default(Vector3));
            }
            if (GetInputPort("target").Connection != null) {
                target = GetInputValue<Vector3>("target", default(Vector3));
            }
            if (GetInputPort("maxRadiansDelta").Connection != null) {
                maxRadiansDelta = GetInputValue<float>("maxRadiansDelta", 0);
            }
            if (GetInputPort("maxMagnitudeDelta").Connection != null) {
                maxMagnitudeDelta = GetInputValue<float>("maxMagnitudeDelta", 0);
            }

            // With current (1,0,0), target (0,2,0), maxRadiansDelta π/4 and maxMagnitudeDelta 0.5,
            // the vector turns 45° toward target and grows from length 1 to 1.5; if both limits
            // cover the gap, target is returned.
            Value = Vector3.RotateTowards(current, target, maxRadiansDelta, maxMagnitudeDelta);
        }
    }
}
