/*
 * Draws the get-ownership node's body: the base updatable-node body first, then the gameObject
 * field with its port.
 */
using Caffeine.Flow.Nodes.Networking;
using UnityEditor;
using UnityEngine;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions {
    [CustomNodeEditor(typeof(TelraFen_GetOwnershipNode))]
    public class TelraFen_GetOwnershipNodeEditor : TelraFen_UpdatableNodeEditor {
        public override void OnBodyGUI() {
            base.OnBodyGUI();
            // Update before drawing and ApplyModifiedProperties after, so edits in the field are
            // written back to the node.
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("gameObject"));
            serializedObject.ApplyModifiedProperties();
        }
    }
}
