/*
 * Draws only the isHost field of the is-host node, synced through serializedObject so that edits
 * are written back.
 */
using UnityEditor;
using UnityEngine;
using XNodeEditor;
using Caffeine.Flow.Nodes.Networking;

namespace Caffeine.Flow.Nodes.Actions {
    [CustomNodeEditor(typeof(TelraFen_NetIsHostNode))]
    public class TelraFen_NetIsHostNodeEditor : TelraFen_UpdatableNodeEditor {
        public override void OnBodyGUI() {
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("isHost"));
            serializedObject.ApplyModifiedProperties();
        }
    }
}
