using System;
using UnityEngine;
using Sirenix.OdinInspector;
using XNode;
using UnityEditor;
using XNodeEditor;
using TMPro;

namespace Caffeine.Flow.Nodes.Actions
{
	[CreateNodeMenu("Flow/Actions/Animator/" + "Animator GetBool (id)")]
	public class TelraFen_AnimatorGetBoolNode_v1 : TelraFen_UpdatableNode
	{	
[Input(backingValue = ShowBackingValue.Never, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)] public UnityEngine.Animator animator;
[Input(backingValue = ShowBackingValue.Unconnected, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)] public int id;
[Output] public bool value;
public Func<bool> OutputValue;

public override Delegate GetDelegate(string fieldName)
{
	if (OutputValue == null)
		OutputValue = GetValue;
	
	return OutputValue;
}

public bool GetValue()
{
	Main();
	
	return value;
}

public override void Main()
{
	NodePort id_port = GetInputPort ("id");
	if (id_port != null && id_port.Connection != null) 
	{
	    id = GetInputValue<int>("id");
	}
	
	NodePort animator_port = GetInputPort ("animator");
	if (animator_port != null && animator_port.Connection != null) 
	{
	    animator = GetInputValue<UnityEngine.Animator>("animator");
	}
	
	if (animator != null)
	{
		value = animator.GetBool(
			id
		);
	}
	else
	{
		value = default(bool);
	}
}
	}

#if UNITY_EDITOR
	[CustomNodeEditor(typeof(TelraFen_AnimatorGetBoolNode_v1))]
	public class TelraFen_AnimatorGetBoolNode_v1Editor : TelraFen_UpdatableNodeEditor
	{
		public override void OnBodyGUI()
		{
			base.OnBodyGUI();
			
			serializedObject.Update();
			
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("animator"), true);
NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("id"), true);
NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("value"), true);
			
			serializedObject.ApplyModifiedProperties();
		}
	}
#endif
	[CreateNodeMenu("Flow/Actions/Animator/" + "Animator GetCurrentAnimatorClipInfoCount (layerIndex)")]
	public class TelraFen_AnimatorGetCurrentAnimatorClipInfoCountNode : TelraFen_UpdatableNode
	{	
[Input(backingValue = ShowBackingValue.Never, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)] public UnityEngine.Animator animator;
[Input(backingValue = ShowBackingValue.Unconnected, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)] public int layerIndex;
[Output] public int value;
public Func<int> OutputValue;

public override Delegate GetDelegate(string fieldName)
{
	if (OutputValue == null)
		OutputValue = GetValue;
	
	return OutputValue;
}

public int GetValue()
{
	Main();
	
	return value;
}

public override void Main()
{
	NodePort layerIndex_port = GetInputPort ("layerIndex");
	if (layerIndex_port != null && layerIndex_port.Connection != null) 
	{
	    layerIndex = GetInputValue<int>("layerIndex");
	}
	
	NodePort animator_port = GetInputPort ("animator");
	if (animator_port != null && animator_port.Connection != null) 
	{
	    animator = GetInputValue<UnityEngine.Animator>("animator");
	}
	
	if (animator != null)
	{
		value = animator.GetCurrentAnimatorClipInfoCount(
			layerIndex
		);
	}
	else
	{
		value = default(int);
	}
}
	}

#if UNITY_EDITOR
	[CustomNodeEditor(typeof(TelraFen_AnimatorGetCurrentAnimatorClipInfoCountNode))]
	public class TelraFen_AnimatorGetCurrentAnimatorClipInfoCountNodeEditor : TelraFen_UpdatableNodeEditor
	{
		public override void OnBodyGUI()
		{
			base.OnBodyGUI();
			
			serializedObject.Update();
			
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("animator"), true);
NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("layerIndex"), true);
NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("value"), true);
			
			serializedObject.ApplyModifiedProperties();
		}
	}
#endif
	[CreateNodeMenu("Flow/Actions/Animator/" + "Animator GetFloat (nName)")]
	public class TelraFen_AnimatorGetFloatNode : TelraFen_UpdatableNode
	{	
[Input(backingValue = ShowBackingValue.Never, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)] public UnityEngine.Animator animator;
[Input(backingValue = ShowBackingValue.Unconnected, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)] public string nName;
[Output] public float value;
public Func<float> OutputValue;

public override Delegate GetDelegate(string fieldName)
{
	if (OutputValue == null)
		OutputValue = GetValue;
	
	return OutputValue;
}

public float GetValue()
{
	Main();
	
	return value;
}

public override void Main()
{
	NodePort nName_port = GetInputPort ("nName");
	if (nName_port != null && nName_port.Connection != null) 
	{
	    nName = GetInputValue<string>("nName");
	}
	
	NodePort animator_port = GetInputPort ("animator");
	if (animator_port != null && animator_port.Connection != null) 
	{
	    animator = GetInputValue<UnityEngine.Animator>("animator");
	}
	
	if (animator != null)
	{
		value = animator.GetFloat(
			nName
		);
	}
	else
	{
		value = default(float);
	}
}
	}

#if UNITY_EDITOR
	[CustomNodeEditor(typeof(TelraFen_AnimatorGetFloatNode))]
	public class TelraFen_AnimatorGetFloatNodeEditor : TelraFen_UpdatableNodeEditor
	{
		public override void OnBodyGUI()
		{
			base.OnBodyGUI();
			
			serializedObject.Update();
			
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("animator"), true);
NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("nName"), true);
NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("value"), true);
			
			serializedObject.ApplyModifiedProperties();
		}
	}
#endif
	[CreateNodeMenu("Flow/Actions/Animator/" + "Animator GetFloat (id)")]
	public class TelraFen_AnimatorGetFloatNode_v1 : TelraFen_UpdatableNode
	{	
[Input(backingValue = ShowBackingValue.Never, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)] public UnityEngine.Animator animator;
[Input(backingValue = ShowBackingValue.Unconnected, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)] public int id;
[Output] public float value;
public Func<float> OutputValue;

public override Delegate GetDelegate(string fieldName)
{
	if (OutputValue == null)
		OutputValue = GetValue;
	
	return OutputValue;
}

public float GetValue()
{
	Main();
	
	return value;
}

public override void Main()
{
	NodePort id_port = GetInputPort ("id");
	if (id_port != null && id_port.Connection != null) 
	{
	    id = GetInputValue<int>("id");
	}
	
	NodePort animator_port = GetInputPort ("animator");
	if (animator_port != null && animator_port.Connection != null) 
	{
	    animator = GetInputValue<UnityEngine.Animator>("animator");
	}
	
	if (animator != null)
	{
		value = animator.GetFloat(
			id
		);
	}
	else
	{
		value = default(float);
	}
}
	}

#if UNITY_EDITOR
	[CustomNodeEditor(typeof(TelraFen_AnimatorGetFloatNode_v1))]
	public class TelraFen_AnimatorGetFloatNode_v1Editor : TelraFen_UpdatableNodeEditor
	{
		public override void OnBodyGUI()
		{
			base.OnBodyGUI();
			
			serializedObject.Update();
			
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("animator"), true);
NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("id"), true);
NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("value"), true);
			
			serializedObject.ApplyModifiedProperties();
		}
	}
#endif
	[CreateNodeMenu("Flow/Actions/Animator/" + "Animator GetIKHintPosition (hint)")]
	public class TelraFen_AnimatorGetIKHintPositionNode : TelraFen_UpdatableNode
	{	
[Input(backingValue = ShowBackingValue.Never, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)] public UnityEngine.Animator animator;
[NodeEnum] public UnityEngine.AvatarIKHint hint = default(UnityEngine.AvatarIKHint);
[Output] public Vector3 value;
public Func<Vector3> OutputValue;

public override Delegate GetDelegate(string fieldName)
{
	if (OutputValue == null)
		OutputValue = GetValue;
	
	return OutputValue;
}

public Vector3 GetValue()
{
	Main();
	
	return value;
}

public override void Main()
{
	NodePort animator_port = GetInputPort ("animator");
	if (animator_port != null && animator_port.Connection != null) 
	{
	    animator = GetInputValue<UnityEngine.Animator>("animator");
	}
	
	if (animator != null)
	{
		value = animator.GetIKHintPosition(
			hint
		);
	}
	else
	{
		value = default(Vector3);
	}
}
	}

#if UNITY_EDITOR
	[CustomNodeEditor(typeof(TelraFen_AnimatorGetIKHintPositionNode))]
	public class TelraFen_AnimatorGetIKHintPositionNodeEditor : TelraFen_UpdatableNodeEditor
	{
		public override void OnBodyGUI()
		{
			base.OnBodyGUI();
			
			serializedObject.Update();
			
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("animator"), true);
NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("hint"), true);
NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("value"), true);
			
			serializedObject.ApplyModifiedProperties();
		}
	}
#endif
	[CreateNodeMenu("Flow/Actions/Animator/" + "Animator GetIKHintPositionWeight (hint)")]
	public class TelraFen_AnimatorGetIKHintPositionWeightNode : TelraFen_UpdatableNode
	{	
[Input(backingValue = ShowBackingValue.Never, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)] public UnityEngine.Animator animator;
[NodeEnum] public UnityEngine.AvatarIKHint hint = default(UnityEngine.AvatarIKHint);
[Output] public float value;
public Func<float> OutputValue;

public override Delegate GetDelegate(string fieldName)
{
	if (OutputValue == null)
		OutputValue = GetValue;
	
	return OutputValue;
}

public float GetValue()
{
	Main();
	
	return value;
}

public override void Main()
{
	NodePort animator_port = GetInputPort ("animator");
	if (animator_port != null && animator_port.Connection != null) 
	{
	    animator = GetInputValue<UnityEngine.Animator>("animator");
	}
	
	if (animator != null)
	{
		value = animator.GetIKHintPositionWeight(
			hint
		);
	}
	else
	{
		value = default(float);
	}
}
	}

#if UNITY_EDITOR
	[CustomNodeEditor(typeof(TelraFen_AnimatorGetIKHintPositionWeightNode))]
	public class TelraFen_AnimatorGetIKHintPositionWeightNodeEditor : TelraFen_UpdatableNodeEditor
	{
		public override void OnBodyGUI()
		{
			base.OnBodyGUI();
			
			serializedObject.Update();
			
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("animator"), true);
NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("hint"), true);
NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("value"), true);
			
			serializedObject.ApplyModifiedProperties();
		}
	}
#endif
	[CreateNodeMenu("Flow/Actions/Animator/" + "Animator GetIKPosition (goal)")]
	public class TelraFen_AnimatorGetIKPositionNode : TelraFen_UpdatableNode
	{	
[Input(backingValue = ShowBackingValue.Never, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)] public UnityEngine.Animator animator;
[NodeEnum] public UnityEngine.AvatarIKGoal goal = default(UnityEngine.AvatarIKGoal);
[Output] public Vector3 value;
public Func<Vector3> OutputValue;

public override Delegate GetDelegate(string fieldName)
{
	if (OutputValue == null)
		OutputValue = GetValue;
	
	return OutputValue;
}

public Vector3 GetValue()
{
	Main();
	
	return value;
}

public override void Main()
{
	NodePort animator_port = GetInputPort ("animator");
	if (animator_port != null && animator_port.Connection != null) 
	{
	    animator = GetInputValue<UnityEngine.Animator>("animator");
	}
	
	if (animator != null)
	{
		value = animator.GetIKPosition(
			goal
		);
	}
	else
	{
		value = default(Vector3);
	}
}
	}

#if UNITY_EDITOR
	[CustomNodeEditor(typeof(TelraFen_AnimatorGetIKPositionNode))]
	public class TelraFen_AnimatorGetIKPositionNodeEditor : TelraFen_UpdatableNodeEditor
	{
		public override void OnBodyGUI()
		{
			base.OnBodyGUI();
			
			serializedObject.Update();
			
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("animator"), true);
NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("goal"), true);
NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("value"), true);
			
			serializedObject.ApplyModifiedProperties();
		}
	}
#endif
	[CreateNodeMenu("Flow/Actions/Animator/" + "Animator GetIKPositionWeight (goal)")]
	public class TelraFen_AnimatorGetIKPositionWeightNode : TelraFen_UpdatableNode
	{	
[Input(backingValue = ShowBackingValue.Never, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)] public UnityEngine.Animator animator;
[NodeEnum] public UnityEngine.AvatarIKGoal goal = default(UnityEngine.AvatarIKGoal);
[Output] public float value;
public Func<float> OutputValue;

public override Delegate GetDelegate(string fieldName)
{
	if (OutputValue == null)
		OutputValue = GetValue;
	
	return OutputValue;
}

public float GetValue()
{
	Main();
	
	return value;
}

public override void Main()
{
	NodePort animator_port = GetInputPort ("animator");
	if (animator_port != null && animator_port.Connection != null) 
	{
	    animator = GetInputValue<UnityEngine.Animator>("animator");
	}
	
	if (animator != null)
	{
		value = animator.GetIKPositionWeight(
			goal
		);
	}
	else
	{
		value = default(float);
	}
}
	}

#if UNITY_EDITOR
	[CustomNodeEditor(typeof(TelraFen_AnimatorGetIKPositionWeightNode))]
	public class TelraFen_AnimatorGetIKPositionWeightNodeEditor : TelraFen_UpdatableNodeEditor
	{
		public override void OnBodyGUI()
		{
			base.OnBodyGUI();
			
			serializedObject.Update();
			
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("animator"), true);
NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("goal"), true);
NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("value"), true);
			
			serializedObject.ApplyModifiedProperties();
		}
	}
#endif
	[CreateNodeMenu("Flow/Actions/Animator/" + "Animator GetIKRotation (goal)")]
	public class TelraFen_AnimatorGetIKRotationNode : TelraFen_UpdatableNode
	{	
[Input(backingValue = ShowBackingValue.Never, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)] public UnityEngine.Animator animator;
[NodeEnum] public UnityEngine.AvatarIKGoal goal = default(UnityEngine.AvatarIKGoal);
[Output] public Quaternion value;
public Func<Quaternion> OutputValue;

public override Delegate GetDelegate(string fieldName)
{
	if (OutputValue == null)
		OutputValue = GetValue;
	
	return OutputValue;
}

public Quaternion GetValue()
{
	Main();
	
	return value;
}

public override void Main()
{
	NodePort animator_port = GetInputPort ("animator");
	if (animator_port != null && animator_port.Connection != null) 
	{
	    animator = GetInputValue<UnityEngine.Animator>("animator");
	}
	
	if (animator != null)
	{
		value = animator.GetIKRotation(
			goal
		);
	}
	else
	{
		value = default(Quaternion);
	}
}
	}

#if UNITY_EDITOR
	[CustomNodeEditor(typeof(TelraFen_AnimatorGetIKRotationNode))]
	public class TelraFen_AnimatorGetIKRotationNodeEditor : TelraFen_UpdatableNodeEditor
	{
		public override void OnBodyGUI()
		{
			base.OnBodyGUI();
			
			serializedObject.Update();
			
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("animator"), true);
NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("goal"), true);
NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("value"), true);
			
			serializedObject.ApplyModifiedProperties();
		}
	}
#endif
	[CreateNodeMenu("Flow/Actions/Animator/" + "Animator GetIKRotationWeight (goal)")]
	public class TelraFen_AnimatorGetIKRotationWeightNode : TelraFen_UpdatableNode
	{	
[Input(backingValue = ShowBackingValue.Never, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)] public UnityEngine.Animator animator;
[NodeEnum] public UnityEngine.AvatarIKGoal goal = default(UnityEngine.AvatarIKGoal);
[Output] public float value;
public Func<float> OutputValue;

public override Delegate GetDelegate(string fieldName)
{
	if (OutputValue == null)
		OutputValue = GetValue;
	
	return OutputValue;
}

public float GetValue()
{
	Main();
	
	return value;
}

public override void Main()
{
	NodePort animator_port = GetInputPort ("animator");
	if (animator_port != null && animator_port.Connection != null) 
	{
	    animator = GetInputValue<UnityEngine.Animator>("animator");
	}
	
	if (animator != null)
	{
		value = animator.GetIKRotationWeight(
			goal
		);
	}
	else
	{
		value = default(float);
	}
}
	}

#if UNITY_EDITOR
	[CustomNodeEditor(typeof(TelraFen_AnimatorGetIKRotationWeightNode))]
	public class TelraFen_AnimatorGetIKRotationWeightNodeEditor : TelraFen_UpdatableNodeEditor
	{
		public override void OnBodyGUI()
		{
			base.OnBodyGUI();
			
			serializedObject.Update();
			
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("animator"), true);
NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("goal"), true);
NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("value"), true);
			
			serializedObject.ApplyModifiedProperties();
		}
	}
#endif
	[CreateNodeMenu("Flow/Actions/Animator/" + "Animator GetInteger (nName)")]
	public class TelraFen_AnimatorGetIntegerNode : TelraFen_UpdatableNode
	{	
[Input(backingValue = ShowBackingValue.Never, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)] public UnityEngine.Animator animator;
[Input(backingValue = ShowBackingValue.Unconnected, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)] public string nName;
[Output] public int value;
public Func<int> OutputValue;

public override Delegate GetDelegate(string fieldName)
{
	if (OutputValue == null)
		OutputValue = GetValue;
	
	return OutputValue;
}

public int GetValue()
{
	Main();
	
	return value;
}

public override void Main()
{
	NodePort nName_port = GetInputPort ("nName");
	if (nName_port != null && nName_port.Connection != null) 
	{
	    nName = GetInputValue<string>("nName");
	}
	
	NodePort animator_port = GetInputPort ("animator");
	if (animator_port != null && animator_port.Connection != null) 
	{
	    animator = GetInputValue<UnityEngine.Animator>("animator");
	}
	
	if (animator != null)
	{
		value = animator.GetInteger(
			nName
		);
	}
	else
	{
		value = default(int);
	}
}
	}

#if UNITY_EDITOR
	[CustomNodeEditor(typeof(TelraFen_AnimatorGetIntegerNode))]
	public class TelraFen_AnimatorGetIntegerNodeEditor : TelraFen_UpdatableNodeEditor
	{
		public override void OnBodyGUI()
		{
			base.OnBodyGUI();
			
			serializedObject.Update();
			
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("animator"), true);
NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("nName"), true);
NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("value"), true);
			
			serializedObject.ApplyModifiedProperties();
		}
	}
#endif
	[CreateNodeMenu("Flow/Actions/Animator/" + "Animator GetInteger (id)")]
	public class TelraFen_AnimatorGetIntegerNode_v1 : TelraFen_UpdatableNode
	{	
[Input(backingValue = ShowBackingValue.Never, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)] public UnityEngine.Animator animator;
[Input(backingValue = ShowBackingValue.Unconnected, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)] public int id;
[Output] public int value;
public Func<int> OutputValue;

public override Delegate GetDelegate(string fieldName)
{
	if (OutputValue == null)
		OutputValue = GetValue;
	
	return OutputValue;
}

public int GetValue()
{
	Main();
	
	return value;
}

public override void Main()
{
	NodePort id_port = GetInputPort ("id");
	if (id_port != null && id_port.Connection != null) 
	{
	    id = GetInputValue<int>("id");
	}
	
	NodePort animator_port = GetInputPort ("animator");
	if (animator_port != null && animator_port.Connection != null) 
	{
	    animator = GetInputValue<UnityEngine.Animator>("animator");
	}
	
	if (animator != null)
	{
		value = animator.GetInteger(
			id
		);
	}
	else
	{
		value = default(int);
	}
}
	}
}
