/*
 * Draws the player input node body; for the XR player type it adds the hand field and the
 * controller button, labelled Button, before the input mode and output port.
 */
using UnityEngine;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Input {

    [CustomNodeEditor (typeof (TelraFen_PlayerInputNode))]
    public class TelraFen_PlayerInputNodeEditor : TelraFen_NodeEditor {

        public override void OnBodyGUI () {
            serializedObject.Update ();
            var _target = target as TelraFen_PlayerInputNode;

            NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("playerType"), true);
            // Reads playerType from the node object, so a type picked in this pass changes the
            // layout only on the next repaint.
            if (_target.playerType == Player.XR) {
                NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("hand"), true);
                NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("controllerButton"), new GUIContent ("Button", "Button"), true);
            }
            NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("input"), true);
            NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("outputValue"), true);

            serializedObject.ApplyModifiedProperties ();
        }
    }
}
