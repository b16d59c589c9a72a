/*
 * Adds a world-space force to a Rigidbody using Unity's default ForceMode.Force, and draws its two
 * ports in the graph editor. Connected force and rigidbody values are copied into their fields
 * before use, and nothing is applied while the rigidbody is null.
 */
using UnityEngine;
using Caffeine.Flow;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
	[CreateNodeMenu("Flow/Actions/Rigidbody/Rigidbody AddForce (force)")]
	public class TelraFen_RigidbodyAddForceNode_v1 : TelraFen_UpdatableNode
	{
		[Input(ShowBackingValue.Never, ConnectionType.Override, TypeConstraint.Strict)]
		public Rigidbody rigidbody;
		/// <summary>
		/// Shown as an editable vector only while no link feeds it, and a new link replaces any
		/// earlier one.
		/// </summary>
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
				rigidbody.AddForce(force);
			}
		}
	}

	[CustomNodeEditor(typeof(TelraFen_RigidbodyAddForceNode_v1))]
	public class TelraFen_RigidbodyAddForceNode_v1Editor : TelraFen_UpdatableNodeEditor
	{

		public override void OnBodyGUI()
		{
			base.OnBodyGUI();

			// Syncs the serialized view with fields that Main may have overwritten before drawing
			// them.
			serializedObject.Update();

			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("rigidbody"), true);
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("force"), true);

			serializedObject.ApplyModifiedProperties();
		}
	}
}
