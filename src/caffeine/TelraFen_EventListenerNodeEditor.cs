using UnityEditor;
using UnityEngine;
using XNodeEditor;
using Caffeine.Flow.Nodes.Events;

namespace Caffeine
{
    /// <summary>
    /// <para>Namespace: Caffeine</para>
    /// <para>Class: <c>TelraFen_EventListenerNodeEditor</c></para>
    /// <para>Description: Custom NodeEditor for the
    /// TelraFen_EventListenerNode class which defines how the node
    /// looks and feels for the editor and in scripts
    /// </para>
    /// </summary>
    [NodeEditor.CustomNodeEditor(typeof(TelraFen_EventListenerNode))]
    public class TelraFen_EventListenerNodeEditor : TelraFen_EventNodeEditor
    {
        /// <summary>
        /// <para>Title: OnbodyGUI().</para>
        /// <para>Description: Default XNode Nodegui drawing method.</para>
        /// <para><b>Method Parameters:</b> None.</para>
        /// <para><b>Returns:</b> None.</para>
        /// <para><b>Exceptions:</b> None.</para>
        /// <para><b>Notes:</b> None.</para>
        /// </summary>
        public override void OnBodyGUI()
        {
            // Pull the latest node data before drawing, then push the edits afterwards; skipping
            // either loses changes.
            serializedObject.Update();

            base.OnBodyGUI();

            // The name "flowEvent" must match the node's serialized field, or FindProperty returns
            // null.
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("flowEvent"), true);

            serializedObject.ApplyModifiedProperties();
        }
    }
}
