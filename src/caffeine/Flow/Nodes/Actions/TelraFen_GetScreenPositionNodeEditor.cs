/*
 * Draws the screen position node with only its object input and its output, without the event
 * ports that the updatable editors draw.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CustomNodeEditor(typeof(TelraFen_GetScreenPositionNode))]
    public class TelraFen_GetScreenPositionNodeEditor : TelraFen_NodeEditor
    {
        private TelraFen_GetScreenPositionNode _node;

        TelraFen_GetScreenPositionNode Node
        {
            get
            {
                if (_node == null)
                {
                    // Casts target on first access and caches the result.
                    _node = (TelraFen_GetScreenPositionNode) target;
                }
                return _node;
            }
        }
        public override void OnBodyGUI()
        {
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("gameObject"), true);
            // The GUIContent labels the output Position, with the same tooltip, in place of the
            // field name pos.
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("pos"), new GUIContent("Position", "Position"), true);
            serializedObject.ApplyModifiedProperties();
        }
    }
}
