/*
 * Editor for the get-analytic node that lets the user pick a topic, then an analytic of that
 * topic, from lists held by Cache. It tints the node red and shows a warning icon when the stored
 * selection no longer matches the cache. OnCreate subscribes Validate to Cache.CacheInitialized
 * and starts a refresh unless one is running. Menu picks go through SelectTopic or SelectAnalytic,
 * which record undo and revalidate. Validate swaps the stored topic and analytic for the cache's
 * matching entries and keeps the result in _validation, which the title and info drawing read.
 */
using System;
using System.Linq;
using Caffeine.Runtime.Analytics;
using Caffeine.Editor.Analytics;
using UnityEditor;
using UnityEngine;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CustomNodeEditor(typeof(TelraFen_GetAnalyticNode))]
    public class TelraFen_GetAnalyticNodeEditor : TelraFen_NodeEditor
    {
        private TelraFen_GetAnalyticNode _node;

        /// <summary>
        /// Casts target once and reuses the result.
        /// </summary>
        TelraFen_GetAnalyticNode Node
        {
            get
            {
                if (_node == null)
                {
                    _node = (TelraFen_GetAnalyticNode)target;
                }

                return _node;
            }
        }

        private readonly GUIContent _info = EditorGUIUtility.IconContent("d_UnityEditor.InspectorWindow");
        private readonly GUIContent _warning = EditorGUIUtility.IconContent("Warning");
        
        /// <summary>
        /// Validity flag and tooltip message; it starts valid, so nothing is flagged before the
        /// first check.
        /// </summary>
        private (bool, string) _validation = (true, "");
        
        private readonly GUIContent _refresh = EditorGUIUtility.IconContent("d_Refresh", "|Refresh");
        
        private Color _defaultColor;
        private Rect _headerRect;

        private GUIStyle _buttonWithPaddingStyle;

        public override void OnCreate()
        {
            // Subscribing before the refresh means Validate runs when the cached data arrives.
            Cache.CacheInitialized += Validate;
            
            if (!Cache.IsRefreshing)
            {
                Cache.Refresh();
            }
        }

        protected override void OnTitleGUI()
        {
            // Tints the title red while the selection is invalid, then restores the previous
            // colour so later GUI is not tinted.
            _defaultColor = GUI.color;
            GUI.color = !_validation.Item1 ? Color.red : _defaultColor;
            
            base.OnTitleGUI();

            GUI.color = _defaultColor;
        }

        protected override void OnInfoGUI()
        {
            // A warning icon with the reason comes first; otherwise a non-empty analytic
            // description becomes an info tooltip, and without one the base info is drawn.
            if(!_validation.Item1)
            {
                _warning.tooltip = _validation.Item2;
                TelraFen_NodeEditorUtility.DrawIcon(_warning);
            }
            else if (!string.IsNullOrEmpty(Node.analytic.Description))
            {
                _info.tooltip = Node.analytic?.Description;
                TelraFen_NodeEditorUtility.DrawIcon(_info);
            }
            else
            {
                base.OnInfoGUI();
            }
        }

        public override void OnBodyGUI()
        {
            serializedObject.Update();
            
            // A narrow label width for the two popup rows, restored before the property fields.
            float tempLabelWidth = EditorGUIUtility.labelWidth;
            EditorGUIUtility.labelWidth = 50;
            
            EditorGUILayout.Space(10);

            EditorGUILayout.BeginHorizontal();
            
            EditorGUILayout.PrefixLabel("Topic");
            if (GUILayout.Button(new GUIContent(Node.topic.Name, Node.topic.Description), EditorStyles.popup))
            {
                GenericMenu menu = new GenericMenu();

                // Each item passes its topic as user data to SelectTopic.
                Cache.Topics.ForEach(t => menu.AddItem(new GUIContent(t.Name, t.Description), false,SelectTopic, t));

                NodeEditorWindow.current.onLateGUI += delegate { menu.DropDown(new Rect(Event.current.mousePosition, new Vector2(0, 0))); };
            }
            
            EditorGUILayout.EndHorizontal();
            
            EditorGUILayout.BeginHorizontal();
            
            EditorGUILayout.PrefixLabel("Analytic");
            if (GUILayout.Button(new GUIContent(Node.analytic.Name, Node.analytic.Description), EditorStyles.popup))
            {
                GenericMenu menu = new GenericMenu();

                // Only analytics whose topic ID matches the selected topic are offered.
                Cache.Analytics.Where(a => a.AnalyticTopicId == Node.topic.ID).ToList().ForEach(a => menu.AddItem(new GUIContent(a.Name, a.Description), false,SelectAnalytic, a));

                NodeEditorWindow.current.onLateGUI += delegate { menu.DropDown(new Rect(Event.current.mousePosition, new Vector2(0, 0))); };
            }
            
            EditorGUILayout.EndHorizontal();
            
            EditorGUILayout.Space(10);
            
            EditorGUIUtility.labelWidth = tempLabelWidth;
            
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("analyticName"), new GUIContent("Name"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("analyticDescription"), new GUIContent("Description"), true);
            
            GUILayout.BeginHorizontal();
            GUILayout.FlexibleSpace();

            _buttonWithPaddingStyle = new GUIStyle(GUI.skin.button) {
                padding = new RectOffset(2, 2, 2, 2)
            }; 
            
            bool tempEnabled = GUI.enabled;
            // The refresh button is disabled while a refresh is running, and GUI.enabled is
            // restored afterward.
            GUI.enabled = !Cache.IsRefreshing;
            if (GUILayout.Button(_refresh, _buttonWithPaddingStyle, GUILayout.Width(EditorGUIUtility.singleLineHeight)))
            {
                Cache.Refresh();
            }
            GUI.enabled = tempEnabled;
            
            GUILayout.EndHorizontal();
            
            serializedObject.ApplyModifiedProperties();
        }
        
        private void SelectTopic(object topic)
        {
            Undo.RecordObject(Node, "Select Topic");
            Node.topic = (Runtime.Analytics.Topic)topic;

            // A new topic replaces the analytic with a fresh instance, so an analytic from the old
            // topic is not kept.
            Node.analytic = new Runtime.Analytics.Analytic();
            EditorUtility.SetDirty(Node);
            Validate();
        }
    
        private void SelectAnalytic(object analytic)
        {
            Undo.RecordObject(Node, "Select Analytic");
            Node.analytic = (Runtime.Analytics.Analytic)analytic;
            EditorUtility.SetDirty(Node);
            Validate();
        }

        private void Validate()
        {
            // Topics are matched by ID; a null node or topic yields no match and marks the node
            // invalid.
            var newTopic = Cache.Topics.FirstOrDefault(t => t.ID == Node?.topic?.ID);
            
            if(newTopic == null)
            {
                _validation = (false, "Selected topic does not exist. Refresh or select a new topic.");
                return;
            }
            
            // When Equals reports a difference, the stored topic is replaced by the cache's entry
            // so current data is kept.
            if(!Node.topic.Equals(newTopic)) Node.topic = newTopic;
            
            // The analytic must exist in the cache and belong to the stored topic, matched by ID.
            var newAnalytic = Cache.Analytics.Where(a => a.AnalyticTopicId == Node.topic.ID).FirstOrDefault(a => a.ID == Node?.analytic?.ID);
            
            if(newAnalytic == null)
            {
                _validation = (false, "Selected analytic does not exist. Refresh or select a new analytic.");
                return;
            }
            
            if(!Node.analytic.Equals(newAnalytic)) Node.analytic = newAnalytic;
            
            // With both found, the node is valid and the message is cleared.
            _validation = (true, "");
        }
    }
}
