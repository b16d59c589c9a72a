/*
 * Draws the switch node: the entry port, the Condition field, a reorderable list of case texts
 * each with its own output port and arrow, and the Default output. The header shows a warning icon
 * whenever two cases share the same text, since the node then only ever fires the first of them.
 * The list property is looked up once in OnCreate and used by the row callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caffeine.Flow.Nodes.Actions;
using UnityEditor;
using UnityEditorInternal;
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Logic
{
    [CustomNodeEditor(typeof(TelraFen_GenericSwitchNode))]
    public class TelraFen_GenericSwitchNodeEditor : TelraFen_UpdatableNodeEditor
    {
        TelraFen_GenericSwitchNode _node;
        private List<NodePort> previousPorts;
        private SerializedProperty casesListProperty;
        private GUIStyle warningStyle = new GUIStyle("Label");
        private GUIContent warningGUI;
        private string _selectedAnalyticString = "Matching cases detected. Only the first case will kick.";
        
        private TelraFen_GenericSwitchNode Node
        {
            get
            {
                if (_node == null)
                {
                    _node = (TelraFen_GenericSwitchNode)target;
                }

                return _node;
            }
        }
        
        public override void OnCreate()
        {
            casesListProperty = serializedObject.FindProperty("CasesList");
        }
        
        public override void OnHeaderGUI()
        {
            //Update Warning Icon Using Last Extracted Data
            if (warningGUI == null)
            {
                // Built on the first header draw and reused after. The style places the icon at
                // the lower right, and the tooltip carries the duplicate-case message.
                warningGUI = EditorGUIUtility.IconContent("console.warnicon");
                warningStyle.alignment = TextAnchor.LowerRight;
                warningStyle.fixedHeight = 22f;
                warningStyle.padding.top = 5;
                warningStyle.padding.bottom = 0;
                warningGUI.tooltip = _selectedAnalyticString;
            }

            // Wraps the base header in a horizontal group so the icon can be laid over the last
            // rect the base header drew.
            GUILayout.BeginHorizontal();

            //Draw Default Header
            base.OnHeaderGUI();

            //Draw Warning Icon Using Last Extracted Data
            if (Node != null)
            {
                // Recomputed on every header draw. For cases "1", "2", "1", the group "1" has two
                // entries, so the icon appears. Matching is on exact text.
                var duplicateKeys = Node.CasesList
                    .GroupBy(s => s)
                    .Where(g => g.Count() > 1)
                    .Select(g => g.Key);
            
                if (duplicateKeys.Any())
                {
                    GUI.Label(GUILayoutUtility.GetLastRect(), warningGUI, warningStyle);
                }
            }
            
            GUILayout.EndHorizontal();
        }

        public override void OnBodyGUI()
        {
            if (Node == null) return;
            serializedObject.Update();
            
            //Entry
            NodePort entryPort = ((TelraFen_UpdatableNode)target).GetInputPort("entry");
            // The entry port sits at a fixed y of 36 on the left, its arrow is drawn at (14, 34),
            // and space is added below.
            NodeEditorGUILayout.PortField(new Vector2(0,36f), entryPort);
            //Draw Entry Arrow
            Rect arrowRect = new Rect(14, 34, 20, 20);
            GUI.DrawTexture(arrowRect, FlowEditorResources.entryArrow);
            EditorGUILayout.Space(20f);
            
            //Config input
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Condition"), true);
            
            EditorGUILayout.Space(15f);
            // Cases become output ports with no type constraint, and each row callback places its
            // own port.
            NodeEditorGUILayout.DynamicPortList("CasesList", typeof(string), serializedObject, NodePort.IO.Output, XNode.Node.ConnectionType.Override, XNode.Node.TypeConstraint.None, OnCreateList);
            
            EditorGUILayout.Space(25f);
            
            //Draw Default Triangle Next Us
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Default"), true);

            //Draw Output Arrow
            NodePort p = Node.GetOutputPort("Default");
            Rect r = GUILayoutUtility.GetLastRect();
            // Widening by the port style's right padding moves the reference edge to the port, and
            // the arrow is drawn 45 pixels in from that edge.
            r.width += NodeEditorWindow.current.graphEditor.GetPortStyle(p).padding.right;
            Rect cr = new Rect(r.width - 45, r.y - 2f, 20f, 20f);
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

            // This here adds the output port outside the list. The key for the output port is named "CasesList " + [index] where index is
            // the index of the element in the list.
            list.drawElementCallback = (rect, index, active, focused) =>
            {
                // A missing property or port logs to the console and skips the rest of that row,
                // so the row is drawn without its port or arrow.
                if (casesListProperty == null)
                {
                    Debug.Log("Case Lists Property Is Null");
                    return;
                }
                // Keeps 20 pixels at the row's right for the arrow.
                Rect offsetRect = new Rect(rect.x, rect.y, rect.width-20, rect.height);
                SerializedProperty element = casesListProperty.GetArrayElementAtIndex(index);

                if (element != null)
                {
                    EditorGUI.PropertyField(offsetRect, element, GUIContent.none);
                }
                else
                {
                    Debug.Log("Element Property Is Null");
                }
                
                //Port
                string count = "CasesList " + index;
                NodePort p = Node.GetPort(count);

                if (p == null)
                {
                    Debug.Log("Case Port Is Null");
                    return;
                }
                // Set to EventPort on every draw so the case port shows as an event output.
                p.ValueType = typeof(EventPort);
                // The port sits 7 pixels past the row's right edge, on the node's output side. The
                // arrow sits 12 pixels inside that edge and 2 pixels above the row.
                Vector2 position = new Vector2(rect.position.x + rect.width + 7, rect.position.y);
                Rect cr = new Rect(rect.x + rect.width - 12, rect.position.y - 2f, 20f, 20f);
                GUI.DrawTexture(cr, FlowEditorResources.entryArrow);
                NodeEditorGUILayout.PortField(position, p);
            };
        }
    }
}
