/*
 * Places a connected Transform at a world position with a world rotation in one call each time
 * Main runs, and lays out the node's fields in the graph editor. Main resolves position, rotation
 * and target in that order, taking each from its port when linked and otherwise keeping the stored
 * field, then applies both together.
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
    [Node.CreateNodeMenu("Flow/Actions/Transform/Transform SetPositionAndRotation (nPosition, rotation)")]
    public class TelraFen_TransformSetPositionAndRotationNode : TelraFen_UpdatableNode
    {
        [Node.Input(ShowBackingValue.Never, ConnectionType.Override, TypeConstraint.Strict)]
        public Transform transform;

        /// <summary>
        /// A world-space position, shown inline only while its port is unlinked.
        /// </summary>
        [Node.Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)]
        public Vector3 nPosition;

        /// <summary>
        /// A world-space rotation; as with the position, a linked value is kept in the field after
        /// the link is removed.
        /// </summary>
        [Node.Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)]
        public Quaternion rotation;

        public override void Main()
        {
            // Local _Variables
            nPosition = this.GetInputPort("nPosition").IsConnected ? this.GetInputValue<Vector3>("nPosition") : nPosition;
            // The conditional keeps the stored field when the port is unlinked, so an unconnected
            // port never resets the value to a default.
            rotation = this.GetInputPort("rotation").IsConnected ? this.GetInputValue<Quaternion>("rotation") : rotation;
            // The target is resolved last but still before use, so swapping its link takes effect
            // on this same call.
            transform = this.GetInputPort("transform").IsConnected ? this.GetInputValue<Transform>("transform") : transform;
            // Node _Functions
            /* SetPositionAndRotation :: "base: Transform;position: Vector3;rotation: Quaternion" */
            // Ref : https://docs.unity3d.com/ScriptReference/Transform.SetPositionAndRotation.html
            // Func : Transform.SetPositionAndRotation(Vector3 position, Quaternion rotation)
            if (transform != null) transform.SetPositionAndRotation(nPosition, rotation);
        }
    }

    [XNodeEditor.NodeEditor.CustomNodeEditor(typeof(TelraFen_TransformSetPositionAndRotationNode))]
    public class TelraFen_TransformSetPositionAndRotationNodeEditor : TelraFen_UpdatableNodeEditor
    {
        private TelraFen_TransformSetPositionAndRotationNode _node;
        private TelraFen_TransformSetPositionAndRotationNode Node
        {
            get
            {
                if (_node == null)
                    _node = (TelraFen_TransformSetPositionAndRotationNode)target;
                return _node;
            }
        }

        public override void OnBodyGUI()
        {
            // Call base GUI behavior
            base.OnBodyGUI();
            // Drawing happens between Update and ApplyModifiedProperties, so the fields show
            // current values and edits persist.
            serializedObject.Update();
            // Editor GUI Fields
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("transform"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("nPosition"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("rotation"));
            serializedObject.ApplyModifiedProperties();
        }
    }
}
