/*
 * Adds a force in the Rigidbody's local axes using the default ForceMode.Force, and draws the
 * node's two ports in the graph editor. Main copies connected force and rigidbody values into
 * their fields and does nothing while the rigidbody is null.
 */
using UnityEngine;
using Caffeine.Flow;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
	[CreateNodeMenu("Flow/Actions/Rigidbody/Rigidbody AddRelativeForce (force)")]
	public class TelraFen_RigidbodyAddRelativeForceNode_v1 : TelraFen_UpdatableNode
	{
		/// <summary>
		/// Its value is never drawn in the node body, so with no link the field keeps whatever it
		/// held before, possibly null.
		/// </summary>
		[Input(ShowBackingValue.Never, ConnectionType.Override, TypeConstraint.Strict)]
		public Rigidbody rigidbody;
		[Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)]
		public Vector3 force;

		public override void Main()
		{
			NodePort forcePort = GetInputPort("force");
			if (forcePort.Connection != null)
			{
				force = GetInputValue("force", force);
			}
			NodePort rigidbodyPort = GetInputPort("rigidbody");
			if (rigidbodyPort.Connection != null)
			{
				rigidbody = GetInputValue("rigidbody", rigidbody);
			}
			if (rigidbody != null)
			{
				rigidbody.AddRelativeForce(force);
			}
		}
	}

	[CustomNodeEditor(typeof(TelraFen_RigidbodyAddRelativeForceNode_v1))]
	public class TelraFen_RigidbodyAddRelativeForceNode_v1Editor : TelraFen_UpdatableNodeEditor
	{

		public override void OnBodyGUI()
		{
			base.OnBodyGUI();

			serializedObject.Update();

			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("rigidbody"), true);
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("force"), true);

			serializedObject.ApplyModifiedProperties();
		}
	}
}
