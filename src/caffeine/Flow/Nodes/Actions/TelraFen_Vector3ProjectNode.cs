/*
 * Node projecting vector onto the line along onNormal via Vector3.Project, reading connected ports
 * into the serialized fields before each computation.
 */
using System;
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Actions
{
    [Node.CreateNodeMenu("Flow/Actions/Vector3/Vector3 Project (vector, onNormal)")]
    public class TelraFen_Vector3ProjectNode : TelraFen_Node
    {
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public Vector3 vector;
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public Vector3 onNormal;

        [Output] public Vector3 Value;
        public Func<Vector3> OutputValue;
        public override Delegate GetDelegate(string fieldName) => OutputValue ??= GetValue;
        /// <summary>
        /// The output is recomputed on each read rather than stored between reads.
        /// </summary>
        public Vector3 GetValue() { Main(); return Value; }

        public void Main() {
            if (GetInputPort("vector").Connection != null) {
                vector = GetInputValue<Vector3>("vector", default(Vector3));
            }
            if (GetInputPort("onNormal").Connection != null) {
                onNormal = GetInputValue<Vector3>("onNormal", default(Vector3));
            }

            // The result is onNormal scaled by dot(vector,onNormal)/|onNormal|², so (2,3,0) on
            // (1,0,0) gives (2,0,0), and a near-zero onNormal yields Vector3.zero.
            Value = Vector3.Project(vector, onNormal);
        }
    }
}
