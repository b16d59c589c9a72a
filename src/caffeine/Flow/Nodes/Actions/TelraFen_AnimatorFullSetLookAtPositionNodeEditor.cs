/*
 * Draws the look-at node body: the base updatable-node controls first, then the animator, target
 * and weight fields, between a serialized-object update and apply so edits reach the node.
 */
using XNodeEditor;
using UnityEngine;
using Caffeine.Flow.Nodes.Events;

namespace Caffeine.Flow.Nodes.Actions
{
    [CustomNodeEditor (typeof (TelraFen_AnimatorFullSetLookAtPositionNode))]

    public class TelraFen_AnimatorFullSetLookAtPositionNodeEditor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            serializedObject.Update ();

            base.OnBodyGUI();

            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("animator"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("target"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("weight"), true);

            serializedObject.ApplyModifiedProperties ();
        }

        public override int GetWidth()
        {
            // Fixed node width in pixels.
            return 300;
        }
    }
}
