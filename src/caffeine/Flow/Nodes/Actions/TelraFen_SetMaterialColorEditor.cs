/*
 * Draws the material and color inputs of the material color node through serializedObject,
 * applying edits at the end.
 */
using UnityEditor;
using UnityEngine;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CustomNodeEditor(typeof(TelraFen_SetMaterialColor))]
    public class TelraFen_SetMaterialColorEditor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            serializedObject.Update();
            base.OnBodyGUI();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("targetMat"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputColorValue"));
            serializedObject.ApplyModifiedProperties();
        }
    }
}
