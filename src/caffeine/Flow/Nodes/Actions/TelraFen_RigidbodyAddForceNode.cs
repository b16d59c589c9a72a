/*
 * Adds a world-space force to a Rigidbody in a chosen ForceMode and draws the node's ports in the
 * graph editor. Main pulls connected force and rigidbody values into their fields, falling back to
 * the stored values when unconnected, and calls AddForce only when a rigidbody is set.
 */
using UnityEngine;
using Caffeine.Flow;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
	[CreateNodeMenu("Flow/Actions/Rigidbody/Rigidbody AddForce (force, mode)")]
	public class TelraFen_RigidbodyAddForceNode : TelraFen_UpdatableNode
	{
		[Input(ShowBackingValue.Never, ConnectionType.Override, TypeConstraint.Strict)]
		public Rigidbody rigidbody;
		[Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)]
		public Vector3 force;
		/// <summary>
		/// This is a plain enum field, not a port, so it can be set only in the node body. It
		/// defaults to Force.
		/// </summary>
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
				// In Force mode the push scales with the physics step and mass: (0,10,0) on a 2 kg
				// body with a 0.02 s step adds 0.1 to its y velocity.
				rigidbody.AddForce(force, mode);
			}
		}
	}

	[CustomNodeEditor(typeof(TelraFen_RigidbodyAddForceNode))]
	public class TelraFen_RigidbodyAddForceNodeEditor : TelraFen_UpdatableNodeEditor
	{

		public override void OnBodyGUI()
		{
			base.OnBodyGUI();

			// Update then ApplyModifiedProperties bracket the drawing, so the fields show current
			// values and edits made in the node body are written back to the node.
			serializedObject.Update();

			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("rigidbody"), true);
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("force"), true);
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("mode"), true);

			serializedObject.ApplyModifiedProperties();
		}
	}
}
