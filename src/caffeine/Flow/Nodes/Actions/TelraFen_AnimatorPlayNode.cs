/*
 * Graph nodes that call Animator.Play, one class per argument combination, each paired with an
 * editor that draws its fields by name. When Main runs, it copies each connected input into its
 * field and keeps the stored value for unconnected inputs. It calls Play only when an animator is
 * available. The editors refresh the serialized object, draw the listed fields and apply edits, so
 * the strings they pass must match the field names of their node.
 */
using XNode;
using UnityEngine;
using UnityEditor;
using Newtonsoft.Json;
using XNodeEditor;



using Caffeine.Flow;
using Caffeine.Flow.Nodes;


namespace Caffeine.Flow.Nodes.Actions
{
/// <summary>
/// This editor draws stateName and layer, the same fields TelraFen_AnimatorPlayNode declares below, so
/// every FindProperty call resolves.
/// </summary>
[CustomNodeEditor(typeof(TelraFen_AnimatorPlayNode))]
public class TelraFen_AnimatorPlayNodeEditor : TelraFen_UpdatableNodeEditor
{
	/// <summary>
	/// Draws the node body; base content first, then this node's fields in declaration order.
	/// </summary>
	public override void OnBodyGUI()
	{
		base.OnBodyGUI();

		// Update serialized object's representation
		serializedObject.Update();
		NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("animator"), true);
		NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("stateName"), true);
		NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("layer"), true);
		// Commits field edits to the node; removing this call discards them on the next refresh.
		serializedObject.ApplyModifiedProperties();
	}
}

/// <summary>
/// Adds this variant to the graph's create menu under the label that lists its arguments.
/// </summary>
[CreateNodeMenu("Flow/Actions/Animator/Animator Play (stateName, layer)")]
public class TelraFen_AnimatorPlayNode : TelraFen_UpdatableNode {
	

	[Input(ShowBackingValue.Never, ConnectionType.Override, TypeConstraint.Strict)] public Animator animator;
	[Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public string stateName;
	/// <summary>
	/// An unconnected layer keeps its stored value, which starts at 0, so Play targets the first
	/// layer unless a value is set or connected.
	/// </summary>
	[Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public int layer;

	public override void Main()
	{
		// Inputs are pulled only from connected ports; each pulled value replaces the stored field
		// value and remains there afterwards.
		if (GetInputPort("stateName").Connection != null) stateName = GetInputValue("stateName", default(string));
		if (GetInputPort("layer").Connection != null) layer = GetInputValue("layer", default(int));
		if (GetInputPort("animator").Connection != null) animator = GetInputValue("animator", default(Animator));

		// A null animator makes Main a no-op rather than an error.
		if (animator != null)
		{
			
			// Normalized time is not passed here, so Play's default applies and only the name and
			// layer choose what starts.
			animator.Play(stateName, layer: layer);
		}
	}

}

/// <summary>
/// The attribute's type argument links the editor to its node, so the editor may sit before or
/// after the node class in the file.
/// </summary>
[CustomNodeEditor(typeof(TelraFen_AnimatorPlayNode_v1))]
public class TelraFen_AnimatorPlayNode_v1Editor : TelraFen_UpdatableNodeEditor
{
	public override void OnBodyGUI()
	{
		base.OnBodyGUI();

		// Update serialized object's representation
		serializedObject.Update();
		NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("animator"), true);
		NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("stateName"), true);
		serializedObject.ApplyModifiedProperties();
	}
}

[CreateNodeMenu("Flow/Actions/Animator/Animator Play (stateName)")]
public class TelraFen_AnimatorPlayNode_v1 : TelraFen_UpdatableNode {
	

	[Input(ShowBackingValue.Never, ConnectionType.Override, TypeConstraint.Strict)] public Animator animator;
	[Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public string stateName;

	public override void Main()
	{
		if (GetInputPort("stateName").Connection != null) stateName = GetInputValue("stateName", default(string));
		if (GetInputPort("animator").Connection != null) animator = GetInputValue("animator", default(Animator));

		if (animator != null)
		{
			
			// Only the name is given; layer and time fall to Play's defaults.
			animator.Play(stateName);
		}
	}

}

[CustomNodeEditor(typeof(TelraFen_AnimatorPlayNode_v2))]
public class TelraFen_AnimatorPlayNode_v2Editor : TelraFen_UpdatableNodeEditor
{
	public override void OnBodyGUI()
	{
		base.OnBodyGUI();

		// Update serialized object's representation
		serializedObject.Update();
		NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("animator"), true);
		NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("stateName"), true);
		NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("layer"), true);
		// This must match the node's normalizedTime field exactly, or nothing is found to draw.
		NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("normalizedTime"), true);
		serializedObject.ApplyModifiedProperties();
	}
}

[CreateNodeMenu("Flow/Actions/Animator/Animator Play (stateName, layer, normalizedTime)")]
public class TelraFen_AnimatorPlayNode_v2 : TelraFen_UpdatableNode {
	

	[Input(ShowBackingValue.Never, ConnectionType.Override, TypeConstraint.Strict)] public Animator animator;
	[Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public string stateName;
	[Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public int layer;
	/// <summary>
	/// normalizedTime is a fraction of the state's length: 0.5 on a 2-second state starts it at 1
	/// second, and the default 0 starts it at the beginning.
	/// </summary>
	[Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public float normalizedTime;

	public override void Main()
	{
		if (GetInputPort("stateName").Connection != null) stateName = GetInputValue("stateName", default(string));
		if (GetInputPort("layer").Connection != null) layer = GetInputValue("layer", default(int));
		if (GetInputPort("normalizedTime").Connection != null) normalizedTime = GetInputValue("normalizedTime", default(float));
		if (GetInputPort("animator").Connection != null) animator = GetInputValue("animator", default(Animator));

		if (animator != null)
		{
			
			// Unlike PlayInFixedTime, this passes time as a fraction of the state rather than in
			// seconds.
			animator.Play(stateName, layer: layer, normalizedTime: normalizedTime);
		}
	}

}

[CreateNodeMenu("Flow/Actions/Animator/Animator Play (stateNameHash, layer, normalizedTime)")]
public class TelraFen_AnimatorPlayNode_v3 : TelraFen_UpdatableNode {
	

	[Input(ShowBackingValue.Never, ConnectionType.Override, TypeConstraint.Strict)] public Animator animator;
	/// <summary>
	/// Selects the state by integer hash instead of by name; an unset field passes 0.
	/// </summary>
	[Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public int stateNameHash;
	[Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public int layer;
	[Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public float normalizedTime;

	public override void Main()
	{
		if (GetInputPort("stateNameHash").Connection != null) stateNameHash = GetInputValue("stateNameHash", default(int));
		if (GetInputPort("layer").Connection != null) layer = GetInputValue("layer", default(int));
		if (GetInputPort("normalizedTime").Connection != null) normalizedTime = GetInputValue("normalizedTime", default(float));
		if (GetInputPort("animator").Connection != null) animator = GetInputValue("animator", default(Animator));

		if (animator != null)
		{
			
			// Calls the hash overload of Play with the pulled or stored layer and normalized time.
			animator.Play(stateNameHash, layer: layer, normalizedTime: normalizedTime);
		}
	}

}

[CustomNodeEditor(typeof(TelraFen_AnimatorPlayNode_v3))]
public class TelraFen_AnimatorPlayNode_v3Editor : TelraFen_UpdatableNodeEditor
{
	public override void OnBodyGUI()
	{
		base.OnBodyGUI();

		// Update serialized object's representation
		serializedObject.Update();
		NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("animator"), true);
		NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("stateNameHash"), true);
		NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("layer"), true);
		NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("normalizedTime"), true);
		// Applies edits so that hash, layer and time set in the node body reach the fields Main
		// reads.
		serializedObject.ApplyModifiedProperties();
	}
}

}
