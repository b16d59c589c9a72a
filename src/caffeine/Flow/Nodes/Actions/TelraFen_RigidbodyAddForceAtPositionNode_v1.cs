/*
 * Pushes a Rigidbody with a force applied at a given world point, and draws the node's ports in
 * the graph editor. Main pulls any connected inputs into the force, nPosition and rigidbody
 * fields, then applies the force only when a rigidbody is set. An unconnected port keeps the value
 * already stored in its field.
 */
using UnityEngine;
using Caffeine.Flow;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
	[CreateNodeMenu("Flow/Actions/Rigidbody/Rigidbody AddForceAtPosition (force, nPosition)")]
	public class TelraFen_RigidbodyAddForceAtPositionNode_v1 : TelraFen_UpdatableNode
	{
		[Input(ShowBackingValue.Never, ConnectionType.Override, TypeConstraint.Strict)]
		public Rigidbody rigidbody;
		[Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)]
		public Vector3 force;
		[Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)]
		public Vector3 nPosition;

		public override void Main()
		{
			NodePort forcePort = GetInputPort("force");
			if (forcePort.Connection != null)
			{
				// A pulled value overwrites the field, so it stays there as the fallback if the
				// link is later removed.
				force = GetInputValue("force", force);
			}
			NodePort nPositionPort = GetInputPort("nPosition");
			if (nPositionPort.Connection != null)
			{
				nPosition = GetInputValue("nPosition", nPosition);
			}
			NodePort rigidbodyPort = GetInputPort("rigidbody");
			if (rigidbodyPort.Connection != null)
			{
				rigidbody = GetInputValue("rigidbody", rigidbody);
			}
			// A missing rigidbody silently skips the push, though the inputs above were still
			// pulled. Unity's equality also treats a destroyed body as null, so that case is
			// skipped the same way.
			if (rigidbody != null)
			{
				// An offset point also spins the body: force (0,10,0) at one unit along +x from
				// the centre of mass yields torque (0,0,10).
				rigidbody.AddForceAtPosition(force, nPosition);
			}
		}
	}

	[CustomNodeEditor(typeof(TelraFen_RigidbodyAddForceAtPositionNode_v1))]
	public class TelraFen_RigidbodyAddForceAtPositionNode_v1Editor : TelraFen_UpdatableNodeEditor
	{

		public override void OnBodyGUI()
		{
			base.OnBodyGUI();

			serializedObject.Update();

			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("rigidbody"), true);
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("force"), true);
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("nPosition"), true);

			serializedObject.ApplyModifiedProperties();
		}
	}
}
