/*
 * Draws the clear-paint node's body: the updatable-node base UI first, then the paintable field,
 * with edits synced between Update and ApplyModifiedProperties.
 */
using Caffeine.Runtime.Paint;
using Caffeine.Flow.Graphs;
using Caffeine.Flow.Nodes.Actions;
using UnityEditor;
using UnityEngine;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Paint
{
    [CustomNodeEditor(typeof(TelraFen_ClearPaintable))]
    public class TelraFen_ClearPaintableEditor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("paintable"));
            serializedObject.ApplyModifiedProperties();
        }
    }
}
