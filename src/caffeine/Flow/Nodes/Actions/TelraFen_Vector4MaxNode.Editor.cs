/*
 * Draws the component-wise maximum node's lhs and rhs inputs and its result in the graph editor.
 * Drawing sits between an Update that reads the node and an apply that saves edits.
 */
using UnityEditor;
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CustomNodeEditor(typeof(TelraFen_Vector4MaxNode))]
    public class TelraFen_Vector4MaxNodeEditor : TelraFen_NodeEditor
    {
        public override void OnBodyGUI()
        {
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("lhs"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("rhs"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"), true);
            serializedObject.ApplyModifiedProperties();
        }
    }
}
