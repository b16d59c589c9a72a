/*
 * Graph node that reports how fast a given world-space point on a Rigidbody is moving, plus its
 * drawer. GetDelegate hands out a cached delegate to GetValue, which reruns Main before returning,
 * so each call resolves the inputs again and rewrites value. Without a rigidbody the output is
 * Vector3.zero.
 */
using UnityEngine;
using System;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
	#region v0
	[CustomNodeEditor(typeof(TelraFen_RigidbodyGetPointVelocityNode))]
	public class TelraFen_RigidbodyGetPointVelocityNodeEditor : TelraFen_UpdatableNodeEditor
	{
		public override void OnBodyGUI()
		{
			base.OnBodyGUI();

			serializedObject.Update();

			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("rigidbody"), true);
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("worldPoint"), true);
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("value"), true);

			serializedObject.ApplyModifiedProperties();
		}
	}

    [Node.CreateNodeMenu("Flow/Actions/Rigidbody/Rigidbody GetPointVelocity (worldPoint)")]
    public class TelraFen_RigidbodyGetPointVelocityNode : TelraFen_UpdatableNode
    {
        [Node.Input(backingValue = ShowBackingValue.Never, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public Rigidbody rigidbody;
        [Node.Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public Vector3 worldPoint;
        [Output] public Vector3 value;

        /// <summary>
        /// Built on the first GetDelegate call and reused afterwards.
        /// </summary>
        public Func<Vector3> OutputValue;
        public override Delegate GetDelegate(string fieldName)
        {
            if(OutputValue == null)
                OutputValue = GetValue;
            return OutputValue;
        }
        /// <summary>
        /// Running Main first means the result reflects the body's motion at the moment of the
        /// call.
        /// </summary>
        public Vector3 GetValue()
        {
            Main();
            return value;	
        }

        public override void Main()
        {
            if (GetInputPort("worldPoint").Connection != null)
            {
                worldPoint = GetInputValue("worldPoint", worldPoint);
            }
            if (GetInputPort("rigidbody").Connection != null)
            {
                rigidbody = GetInputValue("rigidbody", rigidbody);
            }
            if (rigidbody != null)
            {
                // Combines linear velocity with spin: zero velocity, angular velocity (0, 1, 0)
                // and a point 2 units along x from the centre of mass give (0, 0, -2).
                value = rigidbody.GetPointVelocity(worldPoint);
            }
            else
            {
                // Zero also matches a body at rest, so a missing body and a still one read the
                // same.
                value = Vector3.zero;
            }
		}	
	}
	#endregion
}
