/*
 * Runs a flow branch when OnAnimatorIKEvent is called with a layer index, and exposes that index
 * as an output. Setup resolves the entry connection and the animator, then attaches a
 * TelraFen_OnAnimatorIK component to the animator's GameObject and hands it this node. The editor
 * draws an entry arrow and port, then the two fields.
 */
using System;
using Caffeine.Flow.Nodes.Actions;
using UnityEditor;
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Events
{
    [CreateNodeMenu("Flow/Events/OnAnimatorIK")]
    public class TelraFen_OnAnimatorIKNode : TelraFen_EventNode
    {
        [Input(typeConstraint = TypeConstraint.Inherited, connectionType = ConnectionType.Override, backingValue = ShowBackingValue.Never)]
        public Animator animator;

        [Output]
        public Int32 layerAnimator;

        private TelraFen_OnAnimatorIK animatorObject;
        private Func<Int32> layerOutput;

        public override Delegate GetDelegate(string fieldName)
        {
            // The single output returns layerAnimator whatever fieldName asks for; the delegate is
            // created once and then reused.
            layerOutput ??= Output;
            return layerOutput;
        }

        public int Output()
        {
            return layerAnimator;
        }

        public override void InitializeEventConnectedNodes()
        {
            // Output Connections
            NodePort entryPort = GetOutputPort("entry");
            _nextNode = entryPort.node == null || entryPort.Connection == null
                ? null
                : (TelraFen_UpdatableNode)entryPort.Connection.node;

            // Input Connections
            NodePort varPort = GetInputPort("animator");
            // A wired animator replaces the inline one; with no connection, the serialized field
            // is used as it is.
            if (varPort.Connection != null) animator = GetInputValue<Animator>("animator");

            // Without an animator, initialized stays false, so the next OnAnimatorIKEvent call
            // tries the whole setup again.
            if (animator == null) return;
            animatorObject = animator.gameObject.AddComponent<TelraFen_OnAnimatorIK>();
            animatorObject.node = this;
            initialized = true;
        }

        public void OnAnimatorIKEvent(Int32 layerIndex)
        {
            if (!initialized) InitializeEventConnectedNodes();

            // Written before the next node runs, so when that node reads the layer output it gets
            // this call's index.
            layerAnimator = layerIndex;
            
            // Run the Next Node
            if (_nextNode != null)
            {
                _nextNode.Event();
            }
        }
    }

    [CustomNodeEditor(typeof(TelraFen_OnAnimatorIKNode))]
    public class TelraFen_OnAnimatorIKNodeEditor : NodeEditor
    {
        public override void OnBodyGUI()
        {
            // Update Serialized Object
            serializedObject.Update();

            NodePort entry = ((TelraFen_OnAnimatorIKNode)target).GetOutputPort("entry");
            Rect rect = GUILayoutUtility.GetLastRect();
            // The rect is widened by the port style's right padding so that the arrow and the
            // entry port land at the node's right edge; Space(25) below keeps the fields clear of
            // both.
            rect.width += NodeEditorWindow.current.graphEditor.GetPortStyle(entry).padding.right;

            // Make Rect for Texture
            Rect arrowRect = new(rect.width - 4, rect.y + 30, 20, 20);

            // Draw Entry Arrow
            GUI.DrawTexture(arrowRect, FlowEditorResources.entryArrow);

            Vector2 entryRecPos = rect.position + new Vector2(rect.width, 32);
            NodeEditorGUILayout.PortField(entryRecPos, entry);

            EditorGUILayout.Space(25);
            // Get Nodes Fields
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("animator"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("layerAnimator"), true);

            // Apply Property Modifications
            serializedObject.ApplyModifiedProperties();
        }
    }
}
