/*
 * Draws the input key node body as the input mode, key and output port fields, and writes edits
 * back to the node.
 */
using UnityEngine;
using XNodeEditor;
using Caffeine.Flow.Nodes.Input;

namespace Caffeine.Flow.Nodes.Input {

    [CustomNodeEditor (typeof (TelraFen_InputKeyNode))]
    public class TelraFen_InputKeyNodeEditor : TelraFen_NodeEditor {

        public override void OnBodyGUI () {
            // Update pulls in the node's current values so the fields do not draw stale data.
            serializedObject.Update ();

            NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("input"), true);
            NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("key"), true);
            NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("outputValue"), true);

            serializedObject.ApplyModifiedProperties ();
        }
    }
}
