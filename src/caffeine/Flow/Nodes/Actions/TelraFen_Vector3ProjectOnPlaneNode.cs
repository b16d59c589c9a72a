/*
 * Node that removes from vector its component along planeNormal using Vector3.ProjectOnPlane,
 * pulling connected inputs into their fields on each read of Value.
 */
using System;
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Actions
{
    [Node.CreateNodeMenu("Flow/Actions/Vector3/Vector3 ProjectOnPlane (vector, planeNormal)")]
    public class TelraFen_Vector3ProjectOnPlaneNode : TelraFen_Node
    {
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public Vector3 vector;
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public Vector3 planeNormal;

        [Output] public Vector3 Value;
        public Func<Vector3> OutputValue;
        public override Delegate GetDelegate(string fieldName) => OutputValue ??= GetValue;
        /// <summary>
        /// Each read triggers a full recompute through Main.
        /// </summary>
        public Vector3 GetValue() { Main(); return Value; }

        public void Main() {
            if (GetInputPort("vector").Connection != null) {
                vector = GetInputValue<Vector3>("vector", default(Vector3));
            }
            if (GetInputPort("planeNormal").Connection != null) {
                planeNormal = GetInputValue<Vector3>("planeNormal", default(Vector3));
            }

            // Equal to vector minus its projection on planeNormal: (2,3,5) with normal (0,1,0)
            // gives (2,0,5); a near-zero normal returns vector unchanged.
            Value = Vector3.ProjectOnPlane(vector, planeNormal);
        }
    }
}
