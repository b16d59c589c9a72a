/*
 * Draws the format string node as a format field, a reorderable list of object input ports, and
 * the string output. Each list row shows its port knob and the placeholder that its index fills in
 * the format.
 */
namespace Caffeine.Flow.Nodes.Actions
{
    using UnityEditor;
    using UnityEngine;
    using XNode;
    using XNodeEditor;
    
    [XNodeEditor.NodeEditor.CustomNodeEditor(typeof(TelraFen_FormatStringNode))]
    public class TelraFen_FormatStringNodeEditor : NodeEditor
    {
        private TelraFen_FormatStringNode _node;

        /// <summary>
        /// Casts the target on the first use and caches the result, for use by the row callback.
        /// </summary>
        private TelraFen_FormatStringNode Node
        {
            get
            {
                if (_node == null)
                {
                    _node = (TelraFen_FormatStringNode)target;
                }
                return _node;
            }
        }

        public override void OnBodyGUI()
        {
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("format"), true);
            // Adds, removes and reorders the "objects N" ports that the node's Output loop reads
            // in index order. The ports use the same override connection and inherited type
            // constraint as the field attribute.
            NodeEditorGUILayout.DynamicPortList("objects", typeof(object), serializedObject, NodePort.IO.Input, XNode.Node.ConnectionType.Override, XNode.Node.TypeConstraint.Inherited, OnCreateObjectList);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty(nameof(Node.stringOutputValue)), new GUIContent("String", "String"), true);
            serializedObject.ApplyModifiedProperties();
        }

        private void OnCreateObjectList (UnityEditorInternal.ReorderableList list) {
            list.drawElementCallback = (Rect rect, int index, bool active, bool focused) => {
                // The port knob is drawn 37 pixels left of the row so that it sits on the node's
                // left edge, beside its placeholder label.
                NodeEditorGUILayout.PortField(new Vector2(rect.x - 37f, rect.y + 1f), Node.GetPort($"{nameof(Node.objects)} {index}"));
                // The triple braces produce literal braces, so index 2 is labelled "{2}", which
                // matches the placeholder it fills.
                EditorGUI.LabelField(rect, new GUIContent($"{{{index}}}"));
            };
        }
    }
}
