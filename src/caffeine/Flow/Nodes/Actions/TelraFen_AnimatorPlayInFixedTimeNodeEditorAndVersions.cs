/*
 * Graph nodes that call Animator.PlayInFixedTime, one node class per argument combination, each
 * paired with a node editor that draws its fields. When a node's Main runs, it copies the value of
 * each connected input port into the matching field and leaves unconnected fields at their stored
 * values. It then calls PlayInFixedTime only if the animator field is non-null. Each editor lets
 * the base editor draw first, refreshes the serialized object, draws the node's fields by name and
 * writes any edits back, so the strings passed to FindProperty must match the node's field names.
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
/// This editor targets TelraFen_AnimatorPlayInFixedTimeNode and draws a "layer" field, a member the
/// node types shown here never declare, so FindProperty can return null for it.
/// </summary>
[CustomNodeEditor(typeof(TelraFen_AnimatorPlayInFixedTimeNode))]
public class TelraFen_AnimatorPlayInFixedTimeNodeEditor : TelraFen_UpdatableNodeEditor
{
	/// <summary>
	/// Draws the node body in the graph editor; the base drawing runs first, so its controls appear
	/// above these fields.
	/// </summary>
	public override void OnBodyGUI()
	{
		base.OnBodyGUI();

		// Update serialized object's representation
		serializedObject.Update();
		// FindProperty looks fields up by their exact name, so renaming a node field without
		// changing this string breaks the match; passing true also draws child properties.
		NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("animator"), true);
		NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("stateName"), true);
		NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("layer"), true);
		// Writes edits made in the fields above back to the node; without this call, values typed
		// into the node body would be overwritten by the next Update.
		serializedObject.ApplyModifiedProperties();
	}
}

/// <summary>
/// Registers the node under this path in the graph's create menu; each version has its own entry,
/// and the label lists the arguments it passes.
/// </summary>
[CreateNodeMenu("Flow/Actions/Animator/Animator PlayInFixedTime (stateName)")]
public class TelraFen_AnimatorPlayInFixedTimeNode_v1 : TelraFen_UpdatableNode {
	

	/// <summary>
	/// The animator's backing value is never drawn, so it normally arrives through a connection;
	/// Override makes a new connection replace the old one, and Strict only accepts Animator
	/// outputs.
	/// </summary>
	[Input(ShowBackingValue.Never, ConnectionType.Override, TypeConstraint.Strict)] public Animator animator;
	/// <summary>
	/// Drawn in the node body only while the port has no connection; once the port is connected,
	/// Main overwrites this field with the incoming value.
	/// </summary>
	[Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public string stateName;

	public override void Main()
	{
		// A connected input overwrites its field, and the pulled value stays in the field after
		// Main returns; an unconnected port keeps the value set in the editor.
		if (GetInputPort("stateName").Connection != null) stateName = GetInputValue("stateName", default(string));
		if (GetInputPort("animator").Connection != null) animator = GetInputValue("animator", default(Animator));

		// With no animator, either connected or stored, the node does nothing.
		if (animator != null)
		{
			
			// Layer and time are not passed, so PlayInFixedTime's own defaults apply, unlike the
			// versions below that pass them explicitly.
			animator.PlayInFixedTime(stateName);
		}
	}

}

/// <summary>
/// Draws only the two fields that v1 declares.
/// </summary>
[CustomNodeEditor(typeof(TelraFen_AnimatorPlayInFixedTimeNode_v1))]
public class TelraFen_AnimatorPlayInFixedTimeNode_v1Editor : TelraFen_UpdatableNodeEditor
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

[CreateNodeMenu("Flow/Actions/Animator/Animator PlayInFixedTime (stateName, layer, fixedTime)")]
public class TelraFen_AnimatorPlayInFixedTimeNode_v2 : TelraFen_UpdatableNode {
	

	[Input(ShowBackingValue.Never, ConnectionType.Override, TypeConstraint.Strict)] public Animator animator;
	[Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public string stateName;
	/// <summary>
	/// Layer and fixedTime start at 0, so a freshly placed node passes layer 0 and a start time of
	/// 0 seconds rather than PlayInFixedTime's defaults.
	/// </summary>
	[Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public int layer;
	[Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public float fixedTime;

	public override void Main()
	{
		if (GetInputPort("stateName").Connection != null) stateName = GetInputValue("stateName", default(string));
		if (GetInputPort("layer").Connection != null) layer = GetInputValue("layer", default(int));
		if (GetInputPort("fixedTime").Connection != null) fixedTime = GetInputValue("fixedTime", default(float));
		if (GetInputPort("animator").Connection != null) animator = GetInputValue("animator", default(Animator));

		if (animator != null)
		{
			
			// fixedTime is in seconds: with stateName "Jump", layer 1 and fixedTime 0.25, the Jump
			// state on layer 1 starts a quarter of a second in.
			animator.PlayInFixedTime(stateName, layer: layer, fixedTime: fixedTime);
		}
	}

}

[CustomNodeEditor(typeof(TelraFen_AnimatorPlayInFixedTimeNode_v2))]
public class TelraFen_AnimatorPlayInFixedTimeNode_v2Editor : TelraFen_UpdatableNodeEditor
{
	public override void OnBodyGUI()
	{
		base.OnBodyGUI();

		// Update serialized object's representation
		serializedObject.Update();
		NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("animator"), true);
		NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("stateName"), true);
		NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("layer"), true);
		NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("fixedTime"), true);
		serializedObject.ApplyModifiedProperties();
	}
}

[CreateNodeMenu("Flow/Actions/Animator/Animator PlayInFixedTime (stateNameHash, layer, fixedTime)")]
public class TelraFen_AnimatorPlayInFixedTimeNode_v3 : TelraFen_UpdatableNode {
	

	[Input(ShowBackingValue.Never, ConnectionType.Override, TypeConstraint.Strict)] public Animator animator;
	/// <summary>
	/// Identifies the state by an integer hash, such as one produced by Animator.StringToHash,
	/// instead of by name; when the port is unconnected and the field is unset, 0 is passed.
	/// </summary>
	[Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public int stateNameHash;
	[Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public int layer;
	[Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public float fixedTime;

	public override void Main()
	{
		// The same pull order as the name-based versions, with the hash replacing the name.
		if (GetInputPort("stateNameHash").Connection != null) stateNameHash = GetInputValue("stateNameHash", default(int));
		if (GetInputPort("layer").Connection != null) layer = GetInputValue("layer", default(int));
		if (GetInputPort("fixedTime").Connection != null) fixedTime = GetInputValue("fixedTime", default(float));
		if (GetInputPort("animator").Connection != null) animator = GetInputValue("animator", default(Animator));

		if (animator != null)
		{
			
			// Calls the int overload of PlayInFixedTime; layer and fixedTime are passed exactly as
			// pulled or stored.
			animator.PlayInFixedTime(stateNameHash, layer: layer, fixedTime: fixedTime);
		}
	}

}

/// <summary>
/// Draws stateNameHash where the name-based editors draw stateName, because this node has no
/// stateName field.
/// </summary>
[CustomNodeEditor(typeof(TelraFen_AnimatorPlayInFixedTimeNode_v3))]
public class TelraFen_AnimatorPlayInFixedTimeNode_v3Editor : TelraFen_UpdatableNodeEditor
{
	public override void OnBodyGUI()
	{
		base.OnBodyGUI();

		// Update serialized object's representation
		serializedObject.Update();
		NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("animator"), true);
		NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("stateNameHash"), true);
		NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("layer"), true);
		NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("fixedTime"), true);
		serializedObject.ApplyModifiedProperties();
	}
}

[CreateNodeMenu("Flow/Actions/Animator/Animator PlayInFixedTime (stateNameHash, layer)")]
public class TelraFen_AnimatorPlayInFixedTimeNode_v4 : TelraFen_UpdatableNode {
	

	[Input(ShowBackingValue.Never, ConnectionType.Override, TypeConstraint.Strict)] public Animator animator;
	[Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public int stateNameHash;
	[Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public int layer;

	public override void Main()
	{
		if (GetInputPort("stateNameHash").Connection != null) stateNameHash = GetInputValue("stateNameHash", default(int));
		if (GetInputPort("layer").Connection != null) layer = GetInputValue("layer", default(int));
		if (GetInputPort("animator").Connection != null) animator = GetInputValue("animator", default(Animator));

		if (animator != null)
		{
			
			// Passes layer positionally and omits fixedTime, so the start time falls to
			// PlayInFixedTime's default.
			animator.PlayInFixedTime(stateNameHash, layer);
		}
	}

}

[CustomNodeEditor(typeof(TelraFen_AnimatorPlayInFixedTimeNode_v4))]
public class TelraFen_AnimatorPlayInFixedTimeNode_v4Editor : TelraFen_UpdatableNodeEditor
{
	public override void OnBodyGUI()
	{
		base.OnBodyGUI();

		// Update serialized object's representation
		serializedObject.Update();
		NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("animator"), true);
		NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("stateNameHash"), true);
		NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("layer"), true);
		serializedObject.ApplyModifiedProperties();
	}
}

[CreateNodeMenu("Flow/Actions/Animator/Animator PlayInFixedTime (stateNameHash)")]
public class TelraFen_AnimatorPlayInFixedTimeNode_v5 : TelraFen_UpdatableNode {
	

	[Input(ShowBackingValue.Never, ConnectionType.Override, TypeConstraint.Strict)] public Animator animator;
	[Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public int stateNameHash;

	public override void Main()
	{
		if (GetInputPort("stateNameHash").Connection != null) stateNameHash = GetInputValue("stateNameHash", default(int));
		if (GetInputPort("animator").Connection != null) animator = GetInputValue("animator", default(Animator));

		if (animator != null)
		{
			
			// Only the hash is passed; layer and time fall to PlayInFixedTime's defaults.
			animator.PlayInFixedTime(stateNameHash);
		}
	}

}

/// <summary>
/// Draws animator and stateNameHash, the only two fields v5 declares.
/// </summary>
[CustomNodeEditor(typeof(TelraFen_AnimatorPlayInFixedTimeNode_v5))]
public class TelraFen_AnimatorPlayInFixedTimeNode_v5Editor : TelraFen_UpdatableNodeEditor
{
	public override void OnBodyGUI()
	{
		base.OnBodyGUI();

		// Update serialized object's representation
		serializedObject.Update();
		NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("animator"), true);
		NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("stateNameHash"), true);
		serializedObject.ApplyModifiedProperties();
	}
}

}
