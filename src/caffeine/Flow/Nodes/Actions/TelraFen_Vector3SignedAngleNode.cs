/*
 * Node returning the signed angle in degrees from one vector to another about a given axis, via
 * Vector3.SignedAngle. Its output and cached delegate are float rather than Vector3.
 */
using System;
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Actions
{
    [Node.CreateNodeMenu("Flow/Actions/Vector3/Vector3 SignedAngle (from, to, axis)")]
    public class TelraFen_Vector3SignedAngleNode : TelraFen_Node
    {
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public Vector3 from;
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public Vector3 to;
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public Vector3 axis;

        /// <summary>
        /// Ranges from -180 to 180 degrees.
        /// </summary>
        [Output] public float Value;
        public Func<float> OutputValue;
        public override Delegate GetDelegate(string fieldName) => OutputValue ??= GetValue;
        public float GetValue() { Main(); return Value; }

        public void Main() {
            if (GetInputPort("from").Connection != null) {
                from = GetInputValue<Vector3>("from", default(Vector3));
            }
            if (GetInputPort("to").Connection != null) {
                to = GetInputValue<Vector3>("to", default(Vector3));
            }
            if (GetInputPort("axis").Connection != null) {
                axis = GetInputValue<Vector3>("axis", default(Vector3));
            }

            // The sign comes from which side of axis the cross product of from and to lies: from
            // (1,0,0) to (0,0,1) about (0,1,0) gives -90, and about (0,-1,0) gives 90.
            Value = Vector3.SignedAngle(from, to, axis);
        }
    }
}
