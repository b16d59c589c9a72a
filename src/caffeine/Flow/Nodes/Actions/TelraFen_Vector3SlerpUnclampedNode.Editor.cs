/*
 * Draws the node's body in the graph editor: the three inputs and the result, each looked up by
 * field name and drawn with its port.
 */
using UnityEditor;
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CustomNodeEditor(typeof(TelraFen_Vector3SlerpUnclampedNode))]
    public class TelraFen_Vector3SlerpUnclampedNodeEditor : TelraFen_NodeEditor
    {
        public override void OnBodyGUI()
        {
            serializedObject.Update();
            // FindProperty finds nothing if a field is renamed without updating this string.
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("a"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("b"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("t"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"), true);
            serializedObject.ApplyModifiedProperties();
        }
    }
}
