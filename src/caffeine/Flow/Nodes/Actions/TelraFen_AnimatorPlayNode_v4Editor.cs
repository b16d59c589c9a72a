/*
 * Draws the body of the hash-and-layer play node. The base body comes first, then the animator,
 * stateNameHash and layer fields, between serializedObject.Update and ApplyModifiedProperties so
 * that edits reach the node.
 */
using UnityEditor;
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CustomNodeEditor(typeof(TelraFen_AnimatorPlayNode_v4))]
    public class TelraFen_AnimatorPlayNode_v4Editor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI() {
            base.OnBodyGUI();
            this.serializedObject.Update();

            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("animator"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("stateNameHash"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("layer"), true);

            this.serializedObject.ApplyModifiedProperties();
        }
    }
}
