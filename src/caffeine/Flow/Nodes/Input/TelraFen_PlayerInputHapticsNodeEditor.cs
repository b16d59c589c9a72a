/*
 * Draws the haptics node body below the base updatable-node body, with the hand, frequency and
 * duration fields; frequency and duration show inline values only while unconnected.
 */
using UnityEngine;
using XNodeEditor;
using Caffeine.Flow.Nodes.Input;
using Caffeine.Flow.Nodes.Actions;

namespace Caffeine.Flow.Nodes.Input {

    [CustomNodeEditor (typeof (TelraFen_PlayerInputHapticsNode))]
    public class TelraFen_PlayerInputHapticsNodeEditor : TelraFen_UpdatableNodeEditor {

        public override void OnBodyGUI () {
            base.OnBodyGUI ();
            // Update runs after the base body, so these fields see the current serialized values.
            serializedObject.Update ();
            var _target = target as TelraFen_PlayerInputHapticsNode;

            NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("hand"), true);
            NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("frequency"), true);
            NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("duration"), true);

            serializedObject.ApplyModifiedProperties ();
        }
    }

}
