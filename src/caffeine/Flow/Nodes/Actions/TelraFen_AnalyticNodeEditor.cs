/*
 * Custom xNode editor for the analytic node that draws topic and analytic pickers fed by the
 * editor-side Cache and shows only the value port matching the analytic's type. OnCreate hooks
 * Validate to the cache's initialized event and starts a refresh unless one is running, so
 * validation follows each completed load. Validate looks up the node's topic and analytic by ID,
 * adopts the cached instances, and stores a pass/fail flag with a message. The header draws that
 * flag as a red tint and a warning icon. Picking from a menu records undo, marks the node dirty
 * and revalidates.
 */
using System;
using System.Linq;
using Caffeine.Runtime.Analytics;
using Caffeine.Editor.Analytics;
using UnityEditor;
using UnityEngine;
using XNodeEditor;
using Cache = Caffeine.Editor.Analytics.Cache;

namespace Caffeine.Flow.Nodes.Actions
{
    [CustomNodeEditor(typeof(TelraFen_AnalyticNode))]

    public class TelraFen_AnalyticNodeEditor : TelraFen_UpdatableNodeEditor
    {
        readonly GUIContent _info = EditorGUIUtility.IconContent("d_UnityEditor.InspectorWindow");
        readonly GUIContent _warning = EditorGUIUtility.IconContent("Warning");
        readonly GUIContent _refresh = EditorGUIUtility.IconContent("d_Refresh", "|Refresh");
        
        (bool, string) _validation = (true, "");
        
        
        private TelraFen_AnalyticNode _node;
        private Color _defaultColor;
        private Rect _headerRect;
        
        /// <summary>
        /// Casts target on first access and reuses the cast node afterwards.
        /// </summary>
        private TelraFen_AnalyticNode Node
        {
            get
            {
                if (_node == null)
                {
                    _node = (TelraFen_AnalyticNode)target;
                }
                
                return _node;
            }
        }

        private GUIStyle _labelNoPaddingStyle;
        private GUIStyle _buttonWithPaddingStyle;

        public override void OnCreate()
        {
            Cache.CacheInitialized += Validate;
            if (!Cache.IsRefreshing)
            {
                Cache.Refresh(); 
            }
        }
        
        public override void OnHeaderGUI()
        {
            _defaultColor = GUI.color;
            // Tints the base header red while validation fails, then restores the color so later
            // GUI is not tinted.
            GUI.color = _validation.Item1 ? _defaultColor : Color.red;
            base.OnHeaderGUI();
            GUI.color = _defaultColor;
            
            // Layout rects are only meaningful during Repaint, so the header rect is captured then
            // and reused on other events; before the first repaint it is an empty rect.
            if (Event.current.type == EventType.Repaint)
            {
                _headerRect = GUILayoutUtility.GetLastRect();
            }
            
            // The area overlays the header 4 pixels lower, and the flexible space pushes the icons
            // to its right edge.
            GUILayout.BeginArea(new Rect(_headerRect.x, _headerRect.y + 4, _headerRect.width, _headerRect.height));
            GUILayout.BeginHorizontal();
            GUILayout.FlexibleSpace();
            
            _labelNoPaddingStyle = new GUIStyle(GUI.skin.label) { padding = new RectOffset(0, 0, 0, 0) };
            
            if (!_validation.Item1)
            {
                _warning.tooltip = _validation.Item2 ?? "";
                GUILayout.Label(_warning, _labelNoPaddingStyle, GUILayout.Width(EditorGUIUtility.singleLineHeight), GUILayout.Height(EditorGUIUtility.singleLineHeight));
            }

            // The info icon appears only when the analytic has a description, which becomes its
            // tooltip.
            if (!string.IsNullOrEmpty(Node.analytic.Description))
            {
                _info.tooltip = Node.analytic?.Description ?? "";
                GUILayout.Label(_info, _labelNoPaddingStyle, GUILayout.Width(EditorGUIUtility.singleLineHeight), GUILayout.Height(EditorGUIUtility.singleLineHeight));
            }

            GUILayout.EndHorizontal();
            GUILayout.EndArea();
        }

        public override void OnBodyGUI()
        {
            base.OnBodyGUI();
            serializedObject.Update();
            
            // Update element input field sizes
            float size = EditorGUIUtility.labelWidth;
            // A 50-pixel label width keeps the Topic and Analytic dropdowns compact; the saved
            // width is restored before the value port is drawn.
            EditorGUIUtility.labelWidth = 50;
            
            // Fetch the node and generate custom dropdown menus
            EditorGUILayout.Space(10);
            
            EditorGUILayout.BeginHorizontal();
            
            EditorGUILayout.PrefixLabel("Topic");
            if (GUILayout.Button(new GUIContent(Node.topic.Name, Node.topic.Description), EditorStyles.popup))
            {
                GenericMenu menu = new GenericMenu();
                Cache.Topics.ForEach(t => menu.AddItem(new GUIContent(t.Name, t.Description), false, SelectTopic, t));
		        
                // The menu opens in onLateGUI, after the node window's own GUI pass, at the mouse
                // position read at that moment.
                NodeEditorWindow.current.onLateGUI += () => menu.DropDown(new Rect(Event.current.mousePosition, new Vector2(0, 0)));
            }
            
            EditorGUILayout.EndHorizontal();

            EditorGUILayout.BeginHorizontal();
            
            EditorGUILayout.PrefixLabel("Analytic");
            if (GUILayout.Button(new GUIContent(Node.analytic.Name, Node.analytic.Description), EditorStyles.popup))
            {
                GenericMenu menu = new GenericMenu();
                // Only analytics whose topic ID equals the selected topic's ID are offered.
                Cache.Analytics.Where(a => a.AnalyticTopicId == Node.topic.ID).ToList().ForEach(a => menu.AddItem(new GUIContent(a.Name, a.Description), false, SelectAnalytic, a));
		        
                NodeEditorWindow.current.onLateGUI += () => menu.DropDown(new Rect(Event.current.mousePosition, new Vector2(0, 0)));
            }
            
            EditorGUILayout.EndHorizontal();
            
            EditorGUILayout.Space(10);
            
            // Update element input fields size
            EditorGUIUtility.labelWidth = size;
            
            // Check if the analytic type has a port; assign to {prop} variable if so
            string prop = Node.analytic.AnalyticTypeId switch
            {
                1 => "intValue",
                2 => "floatValue",
                3 => "boolValue",
                4 => "stringValue",
                _ => string.Empty,
            };
            
            if (!string.IsNullOrEmpty(prop))
            {
                NodeEditorGUILayout.PropertyField(serializedObject.FindProperty(prop), true);
            }
            else
            {
                EditorGUILayout.Space(EditorGUIUtility.singleLineHeight);
            }
            
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("analyticName"), new GUIContent("Name"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("analyticDescription"), new GUIContent("Description"), true);
            
            GUILayout.BeginHorizontal();
            GUILayout.FlexibleSpace();
            
            _buttonWithPaddingStyle = new GUIStyle(GUI.skin.button) { padding = new RectOffset(2, 2, 2, 2) };
            
            bool isEnabled = GUI.enabled;
            // Refresh is disabled while the cache is refreshing, and the earlier enabled state is
            // restored afterwards.
            GUI.enabled = !Cache.IsRefreshing;
            if (GUILayout.Button(_refresh, _buttonWithPaddingStyle, GUILayout.Width(EditorGUIUtility.singleLineHeight)))
            {
                Cache.Refresh();
            }
            GUI.enabled = isEnabled;
            
            GUILayout.EndHorizontal();
            
            // Apply modified properties to data structure
            serializedObject.ApplyModifiedProperties();
        }

        private void SelectTopic(object topic)
        {
            Undo.RecordObject(Node, "Select Topic");
            Node.topic = (Topic)topic;
            // Reset analytic selection to prevent a potential mismatch
            Node.analytic = new Analytic();
            EditorUtility.SetDirty(Node);
            
            // Revalidating at once updates the header flag without waiting for a cache refresh.
            Validate();
        }

        private void SelectAnalytic(object analytic)
        {
            Undo.RecordObject(Node, "Select Analytic");
            Node.analytic = (Analytic)analytic;
            EditorUtility.SetDirty(Node);
            
            Validate();
        }
        
        private void Validate()
        {
            // Topics match by ID only; on a match the node adopts the cached instance, so its name
            // and description follow the latest cache contents.
            Topic match = Cache.Topics.FirstOrDefault(t => t.ID == Node.topic?.ID);
            if (match == null)
            {
                _validation = (false, "Selected topic does not exist. Refresh or select a new topic.");
                return;
            }

            if (!Node.topic.Equals(match)) Node.topic = match;
            
            // The analytic must belong to the current topic and share the node's analytic ID, so
            // one moved to another topic fails validation.
            Analytic aMatch = Cache.Analytics.Where(a => a.AnalyticTopicId == Node.topic.ID).FirstOrDefault(a => a.ID == Node.analytic?.ID);
            if (aMatch == null)
            {
                _validation = (false, "Selected analytic does not exist. Refresh or select a new analytic.");
                return;
            }
            
            if (!Node.analytic.Equals(aMatch)) Node.analytic = aMatch; 

            _validation = (true, "");
        }
    }
}
