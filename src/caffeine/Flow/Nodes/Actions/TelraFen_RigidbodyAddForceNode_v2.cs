/*
 * Adds a world-space force built from three separate float inputs to a Rigidbody in a chosen
 * ForceMode, and draws those ports in the graph editor. Main pulls each connected axis into its
 * field independently, so x may come from a link while y and z use stored values. The rigidbody is
 * resolved last and, if null, the call is skipped.
 */
using UnityEngine;
using Caffeine.Flow;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
	[CreateNodeMenu("Flow/Actions/Rigidbody/Rigidbody AddForce (x, y, z, mode)")]
	public class TelraFen_RigidbodyAddForceNode_v2 : TelraFen_UpdatableNode
	{
		[Input(ShowBackingValue.Never, ConnectionType.Override, TypeConstraint.Strict)]
		public Rigidbody rigidbody;
		/// <summary>
		/// Strict typing accepts only float outputs on this port.
		/// </summary>
		[Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)]
		public float x;
		[Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)]
		public float y;
		[Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)]
		public float z;
		[NodeEnum]
		public ForceMode mode = ForceMode.Force;

		public override void Main()
		{
			NodePort xPort = GetInputPort("x");
			if (xPort.Connection != null)
			{
				x = GetInputValue("x", x);
			}
			NodePort yPort = GetInputPort("y");
			if (yPort.Connection != null)
			{
				y = GetInputValue("y", y);
			}
			NodePort zPort = GetInputPort("z");
			if (zPort.Connection != null)
			{
				z = GetInputValue("z", z);
			}
			NodePort rigidbodyPort = GetInputPort("rigidbody");
			if (rigidbodyPort.Connection != null)
			{
				rigidbody = GetInputValue("rigidbody", rigidbody);
			}
			if (rigidbody != null)
			{
				// With Impulse mode, x=0, y=10, z=0 on a 2 kg body changes its y velocity by 5 at
				// once, independent of the physics step.
				rigidbody.AddForce(x, y, z, mode);
			}
		}
	}

	[CustomNodeEditor(typeof(TelraFen_RigidbodyAddForceNode_v2))]
	public class TelraFen_RigidbodyAddForceNode_v2Editor : TelraFen_UpdatableNodeEditor
	{

		public override void OnBodyGUI()
		{
			base.OnBodyGUI();

			serializedObject.Update();

			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("rigidbody"), true);
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("x"), true);
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("y"), true);
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("z"), true);
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("mode"), true);

			serializedObject.ApplyModifiedProperties();
		}
	}
}
