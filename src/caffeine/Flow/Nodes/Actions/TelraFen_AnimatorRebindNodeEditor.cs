/*
 * Draws the rebind node's body: the base content, then the animator port field. The serialized
 * object is refreshed before drawing and applied after it.
 */
using UnityEditor;
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CustomNodeEditor(typeof(TelraFen_AnimatorRebindNode))]
    public class TelraFen_AnimatorRebindNodeEditor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI() {
            base.OnBodyGUI();
            this.serializedObject.Update();

            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("animator"), true);

            this.serializedObject.ApplyModifiedProperties();
        }
    }
}
