/*
 * Graph node that reports the point on a Rigidbody's bounds closest to a given position, plus its
 * drawer. GetDelegate hands out a cached delegate to GetValue, which reruns Main before returning,
 * so each call resolves the inputs afresh and rewrites value. With no rigidbody the output is
 * Vector3.zero.
 */
using UnityEngine;
using System;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
	#region v0
	[CustomNodeEditor(typeof(TelraFen_RigidbodyClosestPointOnBoundsNode))]
	public class TelraFen_RigidbodyClosestPointOnBoundsNodeEditor : TelraFen_UpdatableNodeEditor
	{
		public override void OnBodyGUI()
		{
			base.OnBodyGUI();

			serializedObject.Update();

			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("rigidbody"), true);
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("nPosition"), true);
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("value"), true);

			serializedObject.ApplyModifiedProperties();
		}
	}

    [Node.CreateNodeMenu("Flow/Actions/Rigidbody/Rigidbody ClosestPointOnBounds (nPosition)")]
    public class TelraFen_RigidbodyClosestPointOnBoundsNode : TelraFen_UpdatableNode
    {
        [Node.Input(backingValue = ShowBackingValue.Never, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public Rigidbody rigidbody;
        [Node.Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public Vector3 nPosition;
        [Output] public Vector3 value;

        /// <summary>
        /// Created once on first request and then reused, so repeated lookups hand out the same
        /// delegate.
        /// </summary>
        public Func<Vector3> OutputValue;
        /// <summary>
        /// fieldName is not checked: this delegate is returned whatever name is asked for, serving
        /// the node's single output.
        /// </summary>
        public override Delegate GetDelegate(string fieldName)
        {
            if(OutputValue == null)
                OutputValue = GetValue;
            return OutputValue;
        }
        /// <summary>
        /// Recomputes on every call by running Main first, so the output never lags behind the
        /// inputs.
        /// </summary>
        public Vector3 GetValue()
        {
            Main();
            return value;	
        }

        public override void Main()
        {
            if (GetInputPort("nPosition").Connection != null)
            {
                nPosition = GetInputValue("nPosition", nPosition);
            }
            if (GetInputPort("rigidbody").Connection != null)
            {
                rigidbody = GetInputValue("rigidbody", rigidbody);
            }
            if (rigidbody != null)
            {
                // A position inside the bounds comes back unchanged; for bounds spanning -1 to 1
                // on each axis, (3, 0.5, 0) becomes (1, 0.5, 0).
                value = rigidbody.ClosestPointOnBounds(nPosition);
            }
            else
            {
                // Zero here looks the same as a real closest point at the origin, so a missing
                // body and that case read alike.
                value = Vector3.zero;
            }
		}	
	}
	#endregion
}
