/*
 * Draws the destroy node's body in the graph editor: the updatable-node base UI first, then the
 * gameObject field, with edits written back through the node's serialized object.
 */
using Caffeine.Flow.Graphs;
using Caffeine.Flow.Nodes.Actions;
using Caffeine.Flow.Nodes.Player;
using UnityEditor;
using UnityEngine;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Networking
{
    [CustomNodeEditor(typeof(TelraFen_NetDestroyNode))]
    public class TelraFen_NetDestroyNodeEditor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("gameObject"));
            serializedObject.ApplyModifiedProperties();
        }
    }
}
