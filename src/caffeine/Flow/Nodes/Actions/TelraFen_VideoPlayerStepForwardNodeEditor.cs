/*
 * Draws the step-forward node's body: the base updatable-node body, then the videoplayer port,
 * which has no inline field.
 */
using UnityEditor;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions {
    [CustomNodeEditor(typeof(TelraFen_VideoPlayerStepForwardNode))]
    public class TelraFen_VideoPlayerStepForwardNodeEditor : TelraFen_UpdatableNodeEditor {
        public override void OnBodyGUI() {
            base.OnBodyGUI();
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("videoplayer"));
            serializedObject.ApplyModifiedProperties();
        }
    }
}
