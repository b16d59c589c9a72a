/*
 * Computes a rotation of angle degrees about axis and offers it as an output value rather than a
 * flow action. A node reading the output receives a delegate that runs Main on every call, so the
 * result follows the current inputs. Value holds only the latest result. The editor body draws the
 * two inputs and the output.
 */
using System;
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Quaternion/Quaternion AngleAxis (angle, axis)")]
    public class TelraFen_QuaternionAngleAxisNode : TelraFen_Node {

        [Input(backingValue = ShowBackingValue.Unconnected, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)]
        public float angle;
		[Input(backingValue = ShowBackingValue.Unconnected, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)]
        public Vector3 axis;
		/// <summary>
		/// Output port; its field is overwritten on each evaluation.
		/// </summary>
		[Output] public Quaternion Value;

		/// <summary>
		/// Created lazily and cached, so every request returns the same delegate instance.
		/// </summary>
		public Func<Quaternion> OutputValue;
		/// <summary>
		/// fieldName is not checked; every request gets the delegate for Value.
		/// </summary>
		public override Delegate GetDelegate(string fieldName) {
			if (OutputValue == null) OutputValue = GetValue;
			return OutputValue;
		}
		/// <summary>
		/// Recomputes on each call instead of returning a stored result.
		/// </summary>
		public Quaternion GetValue() {
			Main();
			return Value;
		}


        public void Main() {
            if (GetInputPort("angle").Connection != null){
                angle = GetInputValue<float>("angle",0);
            }
            if (GetInputPort("axis").Connection != null){
                // The zero vector is the fallback for the axis.
                axis = GetInputValue<Vector3>("axis",new Vector3());
            }

            // For example, angle 90 with axis (0,1,0) gives a quarter turn about the Y axis.
            Value = Quaternion.AngleAxis(angle,axis);
        }

    }


[CustomNodeEditor(typeof(TelraFen_QuaternionAngleAxisNode))]
public class TelraFen_QuaternionAngleAxisNodeEditor : TelraFen_NodeEditor{
    /// <summary>
    /// base.OnBodyGUI is not called, so this body consists of only these three fields.
    /// </summary>
    public override void OnBodyGUI(){
        serializedObject.Update();
        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("angle"),true);
        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("axis"),true);
        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"),true);
        serializedObject.ApplyModifiedProperties();
    }
}

}
