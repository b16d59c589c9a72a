/*
 * Converts a world-space direction vector into a Transform's local space as a graph node with an
 * inspector editor. Pulling the output goes through the cached delegate to GetValue. GetValue runs
 * Main to read any linked inputs and recompute value before returning it.
 */
using System;
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Transform/Transform InverseTransformVector (vector)")]
    public class TelraFen_TransformInverseTransformVectorNode : TelraFen_UpdatableNode
    {
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Inherited)]
        public Transform transform;

        [Input(backingValue = ShowBackingValue.Always, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Inherited)]
        public Vector3 vector;
        [Output] public Vector3 value;

        public Func<Vector3> OutputValue;

        /// <summary>
        /// Any fieldName gets the same lazily built delegate, so each request recomputes through
        /// Main.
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
            var vectorNode = GetInputPort("vector").Connection;
            if (vectorNode != null)
            {
                vector = GetInputValue("vector", vector);
            }

            var transformNode = GetInputPort("transform").Connection;
            if (transformNode != null)
            {
                transform = GetInputValue("transform", transform);
            }

            if (transform != null)
            {
                // Unlike a point conversion, this ignores position, but rotation and scale still
                // apply: with scale (2,2,2) and no rotation, (4,0,0) becomes (2,0,0) wherever the
                // Transform sits.
                value = transform.InverseTransformVector(vector);
            }
            else
            {
                // Unity's overloaded null check also catches a destroyed Transform, which then
                // yields Vector3.zero.
                value = default;
            }
        }
    }

    [CustomNodeEditor(typeof(TelraFen_TransformInverseTransformVectorNode))]
    public class TelraFen_TransformInverseTransformVectorNodeEditor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();

            serializedObject.Update();

            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("transform"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("vector"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("value"), true);

            serializedObject.ApplyModifiedProperties();
        }
    }
}
