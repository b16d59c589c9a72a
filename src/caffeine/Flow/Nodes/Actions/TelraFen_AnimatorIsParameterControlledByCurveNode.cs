/*
 * Node that asks Animator.IsParameterControlledByCurve whether the parameter named nName is driven
 * by a curve, exposing the answer as a bool, together with its editor. Each read goes through
 * OutputValue to GetValue, which runs Main. Main pulls nName and the animator from their links
 * when connected.
 */
using System;
using UnityEngine;
using UnityEditor;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
[CreateNodeMenu("Flow/Actions/Animator/Animator IsParameterControlledByCurve (nName)")]
    public class TelraFen_AnimatorIsParameterControlledByCurveNode : TelraFen_UpdatableNode
    {
        [Input(ShowBackingValue.Never, ConnectionType.Override, TypeConstraint.Strict)] public Animator animator;
        /// <summary>
        /// The parameter is matched by its name string here; the _v1 node below takes an int id for
        /// the same check.
        /// </summary>
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public string nName;
        [Output] public bool value;

        public Func<bool> OutputValue;
        
        public override Delegate GetDelegate(string fieldName)
        {
        	if (OutputValue == null) OutputValue = GetValue;
        
            return OutputValue;
        }
        
        public bool GetValue()
        {
            Main();

            return value;
        }
        
        public override void Main()
        {
            // Only a connected port replaces nName; otherwise the text entered on the node is
            // passed unchanged.
            if (GetInputPort("nName").Connection != null) {
                nName = GetInputValue<string>("nName");
            }

            if (GetInputPort("animator").Connection != null) {
                animator = GetInputValue<Animator>("animator");
            }
            if (animator != null) {
                value = animator.IsParameterControlledByCurve(nName);
            } else {
                // Without an animator the output is false, the same as for a parameter that is not
                // curve-controlled.
                value = false;
            }
        }
    }

	[CustomNodeEditor(typeof(TelraFen_AnimatorIsParameterControlledByCurveNode))]
	public class TelraFen_AnimatorIsParameterControlledByCurveNodeEditor : TelraFen_UpdatableNodeEditor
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
}
