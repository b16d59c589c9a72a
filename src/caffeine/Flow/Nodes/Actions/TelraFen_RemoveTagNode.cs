/*
 * Destroys every TelraFen_Tag component on the target object whose tag string equals the tag
 * input. Both inputs use the connected value when wired, storing it in the field, and otherwise
 * the serialized one. A null object ends the call with no change.
 */
using System;
using Caffeine.Flow.Scripts;
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [Node.CreateNodeMenu("Flow/Actions/GameObject/Remove Tag")]
    public class TelraFen_RemoveTagNode : TelraFen_UpdatableNode
    {
        [Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected,
            connectionType = ConnectionType.Override)]
        public string tag;

        [Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected,
            connectionType = ConnectionType.Override)]
        public GameObject gameObject;

        public override void Main()
        {
            tag = GetInputPort("tag").IsConnected ? GetInputValue<string>("tag") : tag;
            gameObject = GetInputPort("gameObject").IsConnected ? GetInputValue<GameObject>("gameObject") : gameObject;
            if (gameObject == null)
                return;

            // All tag components are checked, so several carrying the same string are all removed
            // in one run.
            TelraFen_Tag[] tagScripts = gameObject.GetComponents<TelraFen_Tag>();
            foreach (var tagScript in tagScripts)
            {
                // String equality is ordinal and case-sensitive, and a null tag input matches only
                // components whose tag is null.
                if (tagScript.tag == tag)
                {
                    // Object.Destroy is deferred until after the current update loop, so the
                    // components still exist for the rest of this frame.
                    UnityEngine.Object.Destroy(tagScript);
                }
            }
        }
    }

    [CustomNodeEditor(typeof(TelraFen_RemoveTagNode))]
    public class TelraFen_RemoveTagNodeEditor : TelraFen_UpdatableNodeEditor
    {
        private TelraFen_RemoveTagNode _node;

        private TelraFen_RemoveTagNode Node
        {
            get
            {
                // The cast of target is done on first access and then kept.
                if (_node == null) _node = (TelraFen_RemoveTagNode)target;
                return _node;
            }
        }

        public override void OnBodyGUI()
        {
            // Update runs before the base body here, so the base drawing sees freshly pulled
            // values.
            serializedObject.Update();
            base.OnBodyGUI();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("tag"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("gameObject"), true);
            serializedObject.ApplyModifiedProperties();
        }
    }
}
