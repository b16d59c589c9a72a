/*
 * Draws the body of the collider closest-point node in the graph editor: the base editor's content
 * first, then the collider, nPosition and value fields.
 */
namespace Caffeine.Flow.Nodes.Actions
{
    #region

    using UnityEditor;
    using UnityEngine;
    using UnityEngine.Rendering;
    using XNode;
    using XNodeEditor;

    #endregion

    [CustomNodeEditor(typeof(TelraFen_ColliderClosestPointOnBoundsNode))]
    public class TelraFen_ColliderClosestPointOnBoundsNodeEditor : TelraFen_UpdatableNodeEditor
    {
        #region Methods

        public override void OnBodyGUI()
        {
            base.OnBodyGUI();
            // Update pulls in the node's current values before drawing, and
            // ApplyModifiedProperties afterwards writes any edits back to the node.
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("collider"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("nPosition"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("value"));
            serializedObject.ApplyModifiedProperties();
        }

        #endregion
    }
}
