/*
 * Draws the body of TelraFen_DebugLogNode: the inherited body, then the message port on one row
 * with an inline text field shown only while the port is unlinked, then the context field.
 */
using Caffeine.Flow.Nodes.Actions;
using UnityEditor;
using UnityEngine;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Logic
{
    [CustomNodeEditor(typeof(TelraFen_DebugLogNode))]
    public class TelraFen_DebugLogNodeEditor : TelraFen_UpdatableNodeEditor {

        TelraFen_DebugLogNode _node;
        /// <summary>
        /// Casts target once and keeps it for later repaints.
        /// </summary>
        TelraFen_DebugLogNode Node {
            get {
                if (_node == null) {
                    _node = (TelraFen_DebugLogNode)target;
                }
                return _node;
            }
        }

        public override void OnBodyGUI() {
            base.OnBodyGUI();
            serializedObject.Update();

            EditorGUILayout.BeginHorizontal();
            // The port's width matches the label width, so the inline messageStr field beside it
            // lines up with other properties.
            NodeEditorGUILayout.PortField(Node.GetInputPort("message"), GUILayout.Width(EditorGUIUtility.labelWidth));
            if (!Node.GetInputPort("message").IsConnected) {
                NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("messageStr"), GUIContent.none, true);
            }
            EditorGUILayout.EndHorizontal();

            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("context"), true);
            serializedObject.ApplyModifiedProperties();
        }
    }
}
