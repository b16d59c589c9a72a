/*
 * Draws the Be Free node's body: the base updatable-node body, then the interactable field, shown
 * inline only while its port is unconnected.
 */
using UnityEditor;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions {
    [CustomNodeEditor(typeof(TelraFen_InteractableBeFreeNode))]
    public class TelraFen_InteractableBeFreeNodeEditor : TelraFen_UpdatableNodeEditor {
        public override void OnBodyGUI() {
            base.OnBodyGUI();
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("interactable"));
            serializedObject.ApplyModifiedProperties();
        }
    }
}
