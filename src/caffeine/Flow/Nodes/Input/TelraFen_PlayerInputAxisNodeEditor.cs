/*
 * Draws the player input axis node body: the player type, then the hand field only for XR, then
 * the output port.
 */
using UnityEngine;
using XNodeEditor;
using Caffeine.Flow.Nodes.Input;

namespace Caffeine.Flow.Nodes.Input {

    [CustomNodeEditor (typeof (TelraFen_PlayerInputAxisNode))]
    public class TelraFen_PlayerInputAxisNodeEditor : TelraFen_NodeEditor {

        public override void OnBodyGUI () {
            serializedObject.Update ();
            var _target = target as TelraFen_PlayerInputAxisNode;
            NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("playerType"), true);
            // The check reads the node object rather than the serialized property, so a newly
            // picked type changes the layout on the next repaint.
            if (_target.playerType == Player.XR) {
                NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("hand"), true);
            }
            NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("outputValue"), true);

            serializedObject.ApplyModifiedProperties ();
        }
    }

}
