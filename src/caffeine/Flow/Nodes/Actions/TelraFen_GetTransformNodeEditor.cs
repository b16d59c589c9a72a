/*
 * Draws the node with the base editor's body and adds no controls of its own between Update and
 * ApplyModifiedProperties.
 */
using UnityEditor;
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CustomNodeEditor(typeof(TelraFen_GetTransformNode))]
    public class TelraFen_GetTransformNodeEditor : TelraFen_NodeEditor
    {
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();
            serializedObject.Update();

            serializedObject.ApplyModifiedProperties();
        }
    }
}
