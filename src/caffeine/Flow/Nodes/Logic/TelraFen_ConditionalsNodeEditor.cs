/*
 * Lays out the conditionals node: an entry port with an arrow at the top, a reorderable list of
 * boolean input ports, and the True and False outputs, each marked with an arrow. The list
 * property is looked up once in OnCreate and then read by the row callback that draws each port.
 */
using System;
using Caffeine.Flow.Nodes.Actions;
using UnityEditor;
using UnityEditorInternal;
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Logic
{
    [CustomNodeEditor(typeof(TelraFen_ConditionalsNode))]
    public class TelraFen_ConditionalsNodeEditor : TelraFen_UpdatableNodeEditor
    {
        TelraFen_ConditionalsNode _node;
        
        private TelraFen_ConditionalsNode Node
        {
            get
            {
                if (_node == null)
                {
                    _node = (TelraFen_ConditionalsNode)target;
                }

                return _node;
            }
        }
        
        /// <summary>
        /// Cached in OnCreate so each row draw can index into the list without calling FindProperty
        /// again.
        /// </summary>
        SerializedProperty conditionalsListProperty;
        
        public override void OnCreate()
        {
            conditionalsListProperty = serializedObject.FindProperty("conditionals");
        }
        public override void OnBodyGUI()
        {
            if (Node == null) return;
            serializedObject.Update();
            
            //Entry
            NodePort entryPort = ((TelraFen_UpdatableNode)target).GetInputPort("entry");
            // A fixed y of 36 puts the entry port beside the first body row. The arrow rect at
            // (14, 34) lines up with it, and the 20-pixel space pushes later controls below.
            NodeEditorGUILayout.PortField(new Vector2(0,36f), entryPort);
            //Draw Entry Arrow
            Rect arrowRect = new Rect(14, 34, 20, 20);
            GUI.DrawTexture(arrowRect, FlowEditorResources.entryArrow);
            EditorGUILayout.Space(20f);

            //Conditionals
            NodeEditorGUILayout.DynamicPortList("conditionals", typeof(bool), serializedObject, NodePort.IO.Input, XNode.Node.ConnectionType.Override, XNode.Node.TypeConstraint.Strict, OnCreateList);

            EditorGUILayout.Space(20f);
            
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("True"), true);
            NodePort tp = Node.GetOutputPort("True");
            Rect rtp = GUILayoutUtility.GetLastRect();
            // The last rect is widened by the port style's right padding, so the arrow, placed 36
            // pixels in from that edge, sits next to the output port on the right; the False row
            // repeats this.
            rtp.width += NodeEditorWindow.current.graphEditor.GetPortStyle(tp).padding.right;
            Rect rctp = new Rect(rtp.width - 36f, rtp.y - 2f, 20f, 20f);
            GUI.DrawTexture(rctp, FlowEditorResources.entryArrow);
            
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("False"), true);
            NodePort p = Node.GetOutputPort("False");
            Rect r = GUILayoutUtility.GetLastRect();
            r.width += NodeEditorWindow.current.graphEditor.GetPortStyle(p).padding.right;
            Rect cr = new Rect(r.width - 36f, r.y - 2f, 20f, 20f);
            GUI.DrawTexture(cr, FlowEditorResources.entryArrow);
            serializedObject.ApplyModifiedProperties();
  
        }
        
        private void OnCreateList(ReorderableList list)
        {
            // This list has a header. It says Cases.
            list.drawHeaderCallback = rect =>
            {
                EditorGUI.LabelField(rect, "Cases");
            };

            // This here adds the input port outside the list. The key for the input port is named "conditionals " + [index] where index is
            // the index of the element in the list.
            list.drawElementCallback = (rect, index, active, focused) =>
            {
                // The row is narrowed by 20 pixels, leaving space at its right edge.
                Rect offsetRect = new Rect(rect.x, rect.y, rect.width-20, rect.height);
                SerializedProperty element = conditionalsListProperty.GetArrayElementAtIndex(index);
                // Numbers rows from one, so index 0 reads "Conditional 1".
                EditorGUI.LabelField(offsetRect, new GUIContent("Conditional " + (index + 1))); // Costy, but garbage is not such a big issue since there are not many configurations options in this node.
                string count = "conditionals " + index;
                NodePort p = Node.GetPort(count);
                if (p == null) return;
                // Set to bool on every draw so the port's type matches the list's bool inputs. A
                // row whose port is missing is skipped.
                p.ValueType = typeof(bool);
                // An x of 0 puts the port on the node's left, input side, at the row's height.
                Vector2 position = new Vector2(0, rect.position.y);
                NodeEditorGUILayout.PortField(position, p);
            };
        }
    }
}
