/*
 * Draws the property-block node: the base updatable-node body first, then the renderer port and
 * the bool value output.
 */
using UnityEngine;
using XNode;
using XNodeEditor;
using Caffeine.Flow;
using Caffeine.Flow.Nodes;
using Caffeine.Flow.Nodes.Actions;
using Sirenix.OdinInspector;
using Sirenix.OdinInspector.Editor;
using Sirenix.Utilities.Editor;
using Sirenix.Utilities;
using UnityEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CustomNodeEditor(typeof(TelraFen_RendererHasPropertyBlockNode))]
    public class TelraFen_RendererHasPropertyBlockNodeEditor : TelraFen_UpdatableNodeEditor {
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();
            // Update and ApplyModifiedProperties bracket the drawing so the fields show current
            // data and edits are saved.
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("renderer"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("value"), true);
            serializedObject.ApplyModifiedProperties();
        }
    }
}
