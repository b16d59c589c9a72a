/*
 * Converts a local-space direction given as three floats into world space for a connected
 * Transform, and publishes the result on an output port. Pulling the output runs the cached
 * delegate, which calls GetValue. GetValue runs Main, which refreshes x, y and z from any links,
 * refreshes the target, and recomputes the value before it is returned.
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
    [Node.CreateNodeMenu("Flow/Actions/Transform/Transform TransformDirection (x, y, z)")]
    public class TelraFen_TransformTransformDirectionNode_v1 : TelraFen_UpdatableNode
    {
        [Node.Input(ShowBackingValue.Never, ConnectionType.Override, TypeConstraint.Strict)]
        public Transform transform;

        /// <summary>
        /// The local x component; a linked value overwrites it and is kept after the link is
        /// removed, as with y and z.
        /// </summary>
        [Node.Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)]
        public float x;

        [Node.Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)]
        public float y;

        [Node.Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)]
        public float z;

        /// <summary>
        /// The last computed world direction, set to zero whenever no Transform is present.
        /// </summary>
        [Output] public Vector3 value;
        public Func<Vector3> OutputValue;
        /// <summary>
        /// The delegate is made lazily on the first request and reused afterwards; fieldName is not
        /// consulted.
        /// </summary>
        public override Delegate GetDelegate(string fieldName)
        {
            if (OutputValue == null) OutputValue = GetValue;
            return OutputValue;
        }

        public Vector3 GetValue()
        {
            // Running Main here means every read reflects the current inputs rather than an
            // earlier stored value.
            Main();
            return value;
        }

        public override void Main()
        {
            // Local _Variables
            if (GetInputPort("x").Connection != null) x = GetInputValue("x", 0f);
            if (GetInputPort("y").Connection != null) y = GetInputValue("y", 0f);
            if (GetInputPort("z").Connection != null) z = GetInputValue("z", 0f);
            // Node _Functions
            /* TransformDirection :: "base: Transform;x: Single;y: Single;z: Single" */
            // Ref : https://docs.unity3d.com/ScriptReference/Transform.TransformDirection.html
            // Func : Transform.TransformDirection(Single x, Single y, Single z)
            if (GetInputPort("transform").Connection != null) transform = GetInputValue("transform", (Transform)null);
            // Only rotation is applied: a Transform turned 180 degrees about y maps (1,0,0) to
            // (-1,0,0) whatever its scale. The else branch stops an old result from leaking out.
            if (transform != null) value = transform.TransformDirection(x, y, z);
            else value = new Vector3();
        }
    }

    [XNodeEditor.NodeEditor.CustomNodeEditor(typeof(TelraFen_TransformTransformDirectionNode_v1))]
    public class TelraFen_TransformTransformDirectionNode_v1Editor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            // Call base GUI behavior
            base.OnBodyGUI();
            serializedObject.Update();
            // Editor GUI Fields
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("transform"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("x"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("y"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("z"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("value"));
            serializedObject.ApplyModifiedProperties();
        }
    }
}
