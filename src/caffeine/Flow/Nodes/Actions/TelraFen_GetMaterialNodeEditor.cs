/*
 * Draws the material getter node's body as its three port fields (renderer, index and material)
 * inside an Update and Apply pair, so edits reach the node.
 */
using UnityEditor;
using UnityEngine;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CustomNodeEditor(typeof(TelraFen_GetMaterialNode))]
    public class TelraFen_GetMaterialNodeEditor : TelraFen_NodeEditor
    {
        TelraFen_GetMaterialNode _node;
        /// <summary>
        /// Casts target on first access and reuses the cached node afterwards.
        /// </summary>
        TelraFen_GetMaterialNode Node
        {
            get
            {
                if (_node == null)
                {
                    _node = (TelraFen_GetMaterialNode)target;
                }
                return _node;
            }
        }
        public override void OnBodyGUI()
        {
            serializedObject.Update();

            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("renderer"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("index"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("material"), true);

            serializedObject.ApplyModifiedProperties();
        }
    }
}
