/*
 * Converts a direction from a Transform's local space to world space and exposes the result on an
 * output port, computing it on demand. The delegate from GetDelegate calls GetValue, which runs
 * Main to refresh the inputs and the result before returning it, so each pull recomputes.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [Node.CreateNodeMenu("Flow/Actions/Transform/Transform TransformDirection (direction)")]
    public class TelraFen_TransformTransformDirectionNode : TelraFen_UpdatableNode
    {
        [Node.Input(ShowBackingValue.Never, ConnectionType.Override, TypeConstraint.Strict)]
        public Transform transform;

        [Node.Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)]
        public Vector3 direction;

        /// <summary>
        /// Holds the last result; it is reset to zero when no Transform is available.
        /// </summary>
        [Output] public Vector3 value;
        public Func<Vector3> OutputValue;
        /// <summary>
        /// Builds the delegate once and then returns the cached one, whatever field name is asked
        /// for.
        /// </summary>
        public override Delegate GetDelegate(string fieldName)
        {
            if (OutputValue == null) OutputValue = GetValue;
            return OutputValue;
        }

        public Vector3 GetValue()
        {
            Main();
            return value;
        }

        public override void Main()
        {
            // Local _Variables
            if (GetInputPort("direction").Connection != null) direction = GetInputValue("direction", new Vector3());
            // Node _Functions
            /* TransformDirection :: "base: Transform;direction: Vector3" */
            // Ref : https://docs.unity3d.com/ScriptReference/Transform.TransformDirection.html
            // Func : Transform.TransformDirection(Vector3 direction)
            if (GetInputPort("transform").Connection != null) transform = GetInputValue("transform", (Transform)null);
            // Only rotation matters here: with a Transform turned 90 degrees about y, direction
            // (0,0,1) becomes (1,0,0), and the Transform's scale and position do not change the
            // result.
            if (transform != null) value = transform.TransformDirection(direction);
            else value = new Vector3();
        }
    }

    [XNodeEditor.NodeEditor.CustomNodeEditor(typeof(TelraFen_TransformTransformDirectionNode))]
    public class TelraFen_TransformTransformDirectionNodeEditor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            // Call base GUI behavior
            base.OnBodyGUI();
            serializedObject.Update();
            // Editor GUI Fields
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("transform"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("direction"));
            // The output field is drawn too, so its port appears on the node.
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("value"));
            serializedObject.ApplyModifiedProperties();
        }
    }
}
