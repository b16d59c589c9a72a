/*
 * Converts a world-space position into a Transform's local space as an xNode graph node, with an
 * editor that draws its fields. When another node pulls the output, GetDelegate hands out a cached
 * delegate to GetValue. GetValue runs Main to refresh inputs from any links and recompute value,
 * then returns it. A missing or destroyed Transform yields Vector3.zero.
 */
using System;
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Transform/Transform InverseTransformPoint (nPosition)")]
    public class TelraFen_TransformInverseTransformPointNode : TelraFen_UpdatableNode
    {
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Inherited)]
        public Transform transform;

        [Input(backingValue = ShowBackingValue.Always, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Inherited)]
        public Vector3 nPosition;
        [Output] public Vector3 value;

        public Func<Vector3> OutputValue;

        /// <summary>
        /// The delegate is built once and reused for any fieldName, so every output request on this
        /// node recomputes through GetValue.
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
            var nPositionNode = GetInputPort("nPosition").Connection;
            // Only a linked port is read, and the pulled value is written into the field, so it
            // stays there as the backing value after the link is removed.
            if (nPositionNode != null)
            {
                nPosition = GetInputValue("nPosition", nPosition);
            }

            var transformNode = GetInputPort("transform").Connection;
            if (transformNode != null)
            {
                transform = GetInputValue("transform", transform);
            }

            if (transform != null)
            {
                // Applies the inverse of position, rotation and scale: at position (10,0,0), with
                // no rotation and unit scale, the point (12,0,0) becomes (2,0,0).
                value = transform.InverseTransformPoint(nPosition);
            }
            else
            {
                value = default;
            }
        }
    }

    [CustomNodeEditor(typeof(TelraFen_TransformInverseTransformPointNode))]
    public class TelraFen_TransformInverseTransformPointNodeEditor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();

            serializedObject.Update();

            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("transform"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("nPosition"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("value"), true);

            serializedObject.ApplyModifiedProperties();
        }
    }
}
