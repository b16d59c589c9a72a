/*
 * Removes the element at index from a GameObject list supplied through the list port. The list is
 * changed in place, so every holder of that same list object sees the removal.
 */
using System;
using Caffeine.Flow.Nodes;
using System.Collections.Generic;
using UnityEngine;
using XNode;
using XNodeEditor;

using Object = UnityEngine.Object;

namespace Caffeine.Flow.Nodes.Actions
{
    [Node.CreateNodeMenu("Flow/Actions/GameObject/Remove GameObject Item")]
    public class TelraFen_RemoveGameObjectItemNode : TelraFen_UpdatableNode
    {
        [Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Never,
            connectionType = ConnectionType.Override)]
        public List<GameObject> list;

        [Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected,
            connectionType = ConnectionType.Override)]
        public int index = 0;

        public override void Main()
        {
            // A connected index replaces the stored field, while an unconnected port keeps the
            // serialized index.
            if (GetInputPort("index").Connection != null)
            {
                index = GetInputValue<int>("index");
            }

            if (GetInputPort("list").Connection != null)
            {
                // This local shadows the list field, which is never assigned, so the removal
                // happens only on the list object read from the port.
                List<GameObject> list = GetInputValue<List<GameObject>>("list");
                // Out-of-range indices are skipped rather than thrown. With 3 items, index 3 or -1
                // does nothing, while index 2 removes the last item.
                if (list != null && index >= 0 && index < list.Count)
                {
                    list.RemoveAt(index);
                }
            }
        }
    }

    [CustomNodeEditor(typeof(TelraFen_RemoveGameObjectItemNode))]
    public class TelraFen_RemoveGameObjectItemNodeEditor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();
            
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("list"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("index"), true);
            serializedObject.ApplyModifiedProperties();
        }
    }
}
