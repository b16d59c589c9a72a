/*
 * Adds a force expressed in the Rigidbody's own local axes, in a chosen ForceMode, and draws the
 * node's ports in the graph editor. Connected force and rigidbody values replace the stored fields
 * before use, and the call is skipped while no rigidbody is set.
 */
using UnityEngine;
using Caffeine.Flow;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
	[CreateNodeMenu("Flow/Actions/Rigidbody/Rigidbody AddRelativeForce (force, mode)")]
	public class TelraFen_RigidbodyAddRelativeForceNode : TelraFen_UpdatableNode
	{
		[Input(ShowBackingValue.Never, ConnectionType.Override, TypeConstraint.Strict)]
		public Rigidbody rigidbody;
		[Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)]
		public Vector3 force;
		[NodeEnum]
		public ForceMode mode = ForceMode.Force;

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
				// The vector follows the body's rotation: turned 90 degrees about y, a force of
				// (0,0,1) pushes along world (1,0,0).
				rigidbody.AddRelativeForce(force, mode);
			}
		}
	}

	[CustomNodeEditor(typeof(TelraFen_RigidbodyAddRelativeForceNode))]
	public class TelraFen_RigidbodyAddRelativeForceNodeEditor : TelraFen_UpdatableNodeEditor
	{

		public override void OnBodyGUI()
		{
			base.OnBodyGUI();

			serializedObject.Update();

			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("rigidbody"), true);
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("force"), true);
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("mode"), true);

			serializedObject.ApplyModifiedProperties();
		}
	}
}
