/*
 * Draws the editor for a TelraFen_Graph node window. It adds a floating Course Events panel that
 * lists each step's interactions from a scene Course, two bottom-right buttons that show or hide
 * node groups, and drop handling that turns dragged assets or panel rows into configured nodes.
 * Dragging a panel row stores a CourseNodeEventData under the "CourseData" key with one
 * interaction index set. OnDropObjects reads that key and two variable keys, then creates the
 * matching node at the mouse's grid position. The Course is looked up once in OnOpen, and tint
 * textures and label styles are built lazily and cached in fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caffeine.Flow.Nodes;
using Caffeine.Flow.Nodes.AI;
using Caffeine.Flow.Nodes.Events;
using Caffeine.Flow.Nodes.Networking;
using Caffeine.Flow.Nodes.Variables;
using Caffeine.Flow.Nodes.Voice;
using Caffeine.Runtime.AI;
using Caffeine.Runtime.Course;
using Caffeine.Runtime.Voice;
using Caffeine.ScriptableObjects;
using UnityEditor;
using UnityEngine;
using XNode;
using XNode.NodeGroups;
using XNodeEditor;
using XNodeEditor.Internal;

namespace Caffeine.Flow.Graphs
{
    /// <summary>
    /// Registers this editor for TelraFen_Graph under its own preferences key, so its window
    /// settings are stored apart from other graph editors.
    /// </summary>
    [CustomNodeGraphEditor(typeof(TelraFen_Graph), "xNode.Settings", editorPrefsKey = "Caffeine.Flow.Settings")]
    public class TelraFen_GraphEditor : NodeGraphEditor
    {
        /// <summary>
        /// Translucent 1x1 row backgrounds: green for click, blue for trigger, red for hold and
        /// yellow for AtoB interactions. Alpha 0.2 keeps the black label text readable on top.
        /// </summary>
        public Texture2D clickBackground;
        public Texture2D triggerBackground;
        public Texture2D holdBackground;
        public Texture2D AtoBBackground;
        bool showCourseEvents = true;
        /// <summary>
        /// Per-step foldout state and scroll offset, kept as parallel lists indexed by position in
        /// course.steps; DrawCourseEvents resizes both to the step count before drawing.
        /// </summary>
        List<bool> stepCollapseBools = new List<bool>();
        List<Vector2> scrollPos = new List<Vector2>();
        string courseEvents = "Course Events";
        /// <summary>
        /// Course found in the open scenes when the window opens; while it is null the Course
        /// Events panel is not drawn at all.
        /// </summary>
        private Course course;
        /// <summary>
        /// Styles are built on first panel draw by InitiStyles and reused afterwards; null means
        /// not built yet.
        /// </summary>
        GUIStyle fStyle = null;
        GUIStyle lClickStyle = null;
        GUIStyle lHoldStyle = null;
        GUIStyle lTriggerStyle = null;
        GUIStyle lAtoBStyle = null;
        GUIStyle style = null;
        GUIStyle warningStyle = null;
        bool hiddenGroups;

        /// <summary>
        /// Sets the window title, looks up the Course only this once, and builds the tint textures
        /// and the warning label style, so a Course added to the scene later is not picked up until
        /// the window reopens.
        /// </summary>
        public override void OnOpen()
        {
            window.titleContent = new GUIContent("TelraFen Flow");
            // Returns the first active loaded Course or null when the open scenes have none.
            course = UnityEngine.Object.FindObjectOfType<Course>();

            clickBackground = MakeTex(1, 1, new Color(0f, 1f, 0f, 0.2f));
            triggerBackground = MakeTex(1, 1, new Color(0f, 0f, 1f, 0.2f));
            holdBackground = MakeTex(1, 1, new Color(1f, 0f, 0f, 0.2f));
            AtoBBackground = MakeTex(1, 1, new Color(1f, 1f, 0f, 0.2f));

            // Copies the current skin's label and makes it centered red text for the play-mode
            // banner.
            warningStyle = new GUIStyle(GUI.skin.label){
                alignment = TextAnchor.MiddleCenter,
                normal =
                {
                    textColor = new Color(0.8627451f, 0.05882353f, 0.11764706f)
                }
            };
        }

        /// <summary>
        /// Runs on each GUI pass of the node window and draws the overlays in order: play-mode
        /// banner, Course Events panel, then the visibility buttons.
        /// </summary>
        public override void OnGUI()
        {
            if (Application.isPlaying)
            {
                GUILayout.BeginHorizontal(EditorStyles.toolbar);
                GUILayout.FlexibleSpace();
                GUILayout.Label("Play Mode ( For Testing Only )", warningStyle);
                GUILayout.FlexibleSpace();
                GUILayout.EndHorizontal();
            }

            // Textures are rebuilt whenever they are null. InitiStyles only reads a texture when
            // the style itself is first built, so a texture recreated here reaches a label style
            // only if that style is still null too.
            if(clickBackground == null) clickBackground = MakeTex(1, 1, new Color(0f, 1f, 0f, 0.2f));
            if(triggerBackground == null) triggerBackground = MakeTex(1, 1, new Color(0f, 0f, 1f, 0.2f));
            if(holdBackground == null) holdBackground = MakeTex(1, 1, new Color(1f, 0f, 0f, 0.2f));
            if(AtoBBackground == null) AtoBBackground = MakeTex(1, 1,  new Color(1f, 1f, 0f, 0.2f));

            DrawCourseEvents();
            DrawVisibilityIconButton();
            // Outside play mode the window requests another repaint on every pass, so the panel
            // redraws from the Course's current data without waiting for input.
            if (!Application.isPlaying)
            {
                NodeEditorWindow.current.Repaint();
            }
        }
        
        /// <summary>
        /// Only the grid colors are overridden with dark grays; every other setting keeps the
        /// library default.
        /// </summary>
        public override NodeEditorPreferences.Settings GetDefaultPreferences()
        {
            return new NodeEditorPreferences.Settings
            {
                gridBgColor = new Color(0.19f, 0.19f, 0.19f),
                gridLineColor = new Color(0.23f, 0.23f, 0.23f),
            };
        }

        /// <summary>
        /// Places two 30x30 icon buttons 5 px from the right and bottom edges; in an 800x600 window
        /// the show button spans x 765 to 795 and y 565 to 595, and the hide button spans x 730 to
        /// 760.
        /// </summary>
        void DrawVisibilityIconButton()
        {
            Rect showButtonRect = new Rect(
                new Vector2(NodeEditorWindow.current.position.width - 35, NodeEditorWindow.current.position.height - 35), new Vector2(30, 30));
            
            Rect hideButtonRect = new Rect(
                new Vector2(NodeEditorWindow.current.position.width - 70, NodeEditorWindow.current.position.height - 35), new Vector2(30, 30));

            if (GUI.Button(showButtonRect, EditorGUIUtility.IconContent("animationvisibilitytoggleon@2x")))
            {
                HideNodes(false);
            }
            
            if (GUI.Button(hideButtonRect, EditorGUIUtility.IconContent("animationvisibilitytoggleoff@2x")))
            {
                HideNodes(true);
            }
        }

        /// <summary>
        /// First clears the hidden flag on every node, then lets each NodeGroup apply the requested
        /// state to its own nodes, so the result depends on what HideGroupNodes does with the flag
        /// rather than on earlier hidden states.
        /// </summary>
        void HideNodes(bool hide)
        {
            TelraFen_Graph data = (TelraFen_Graph) target;
        
            foreach (Node node in data.nodes)
            {
                if (node == null) // Happens after Undo. Looks like a Unity bug.
                {
                    continue;
                }

                // Recording before the change lets an undo restore each node's previous hidden
                // flag under this entry name.
                Undo.RecordObject(node, "Hidden node state");
                node.hidden = false;
            }
            
            // A separate second pass runs after every node has been reset; resetting and hiding in
            // one loop would let a later node's reset undo a group that had already hidden it.
            foreach (Node node in data.nodes)
            {
                // Null entries simply fail this type test, so no extra check is needed here.
                if (node is NodeGroup)
                {
                    ((NodeGroup) node).HideGroupNodes(hide);
                }
            }
        }

        /// <summary>
        /// Draws the panel at (20, 20), 200 px wide, with a header, a Steps foldout and one foldout
        /// per step. Each step holds a scroll view of colored interaction rows. Every row is
        /// followed at once by its drag handler, so GetLastRect in the handler refers to that row.
        /// </summary>
        void DrawCourseEvents()
        {
            if(course == null) return;
            InitiStyles();
            GUILayout.BeginArea(new Rect(20, 20, 200, 4000));
            // The preference tint colors only the panel box; resetting to opaque white keeps the
            // header and rows untinted.
            GUI.color = NodeEditorPreferences.GetSettings().tintColor;
            GUILayout.BeginVertical(style);
            GUI.color = new Color(1f, 1f, 1f, 1f);
            GUILayout.Label(courseEvents, NodeEditorResources.styles.nodeHeader, GUILayout.Height(30));

            showCourseEvents = EditorGUILayout.Foldout(showCourseEvents, "Steps");
            if (showCourseEvents)
            {
                EditorGUI.indentLevel++;
                SerializedObject serializedObject = new SerializedObject(course);

                // New steps start collapsed with their scroll at the origin; with 3 steps and 1
                // stored entry, two entries are added to each list.
                while (stepCollapseBools.Count < course.steps.Count)
                {
                    stepCollapseBools.Add(false);
                    scrollPos.Add(Vector2.zero);
                }

                // When steps were removed, both lists are replaced by empty ones (the argument is
                // only a capacity). This pass then draws no steps, and the next pass refills them
                // all collapsed.
                if (stepCollapseBools.Count > course.steps.Count)
                {
                    stepCollapseBools = new List<bool>(course.steps.Count);
                    scrollPos = new List<Vector2>(course.steps.Count);
                }

                // The bound is stepCollapseBools.Count, which after the resizing above equals
                // course.steps.Count or is zero.
                for (int i = 0; i < stepCollapseBools.Count; i++)
                {
                    // Steps are shown numbered from 1, and fStyle clips long titles at 150 px.
                    stepCollapseBools[i] = EditorGUILayout.Foldout(stepCollapseBools[i], $"{i+1}. {course.steps[i].titleText}", fStyle);
                    if (stepCollapseBools[i])
                    {
                        EditorGUI.indentLevel++;

                        // The scroll view gets 20 px per interaction, capped at 120. Two clicks
                        // plus three holds give 100 px, eight interactions give 120 px and the
                        // rest scroll, and a step with none gets height 0.
                        int size = Math.Min((course.steps[i].clickInteractions.Count +
                                             course.steps[i].triggerInteractions.Count +
                                             course.steps[i].holdInteractions.Count +
                                             course.steps[i].AtoBInteractions.Count) * 20, 120);
                        
                        scrollPos[i] = EditorGUILayout.BeginScrollView(scrollPos[i], GUILayout.Width(160), GUILayout.Height(size));
                        
                        // Rows appear as click, trigger, hold, then AtoB, each kind numbered from
                        // 1 on its own.
                        for (int k = 0; k < course.steps[i].clickInteractions.Count; k++)
                        {
                            EditorGUILayout.LabelField($" {k+1}. {course.steps[i].clickInteractions[k].Name}", lClickStyle);
                            DragDropClickInteractionGUI(i, k, course.steps[i].idString);
                        }
                        
                        for (int k = 0; k < course.steps[i].triggerInteractions.Count; k++)
                        {
                            EditorGUILayout.LabelField($" {k+1}. {course.steps[i].triggerInteractions[k].Name}", lTriggerStyle);
                            DragDropTriggerInteractionGUI(i, k, course.steps[i].idString);
                        }
                        
                        for (int k = 0; k < course.steps[i].holdInteractions.Count; k++)
                        {
                            EditorGUILayout.LabelField($" {k+1}. {course.steps[i].holdInteractions[k].Name}", lHoldStyle);
                            DragDropHoldInteractionGUI(i, k, course.steps[i].idString);
                        }
                        
                        for (int k = 0; k < course.steps[i].AtoBInteractions.Count; k++)
                        {
                            EditorGUILayout.LabelField($" {k+1}. {course.steps[i].AtoBInteractions[k].Name}", lAtoBStyle);
                            DragDropAtoBInteractionGUI(i, k, course.steps[i].idString);
                        }

                        EditorGUILayout.EndScrollView();
                        EditorGUI.indentLevel--;
                    }
                }
                EditorGUI.indentLevel--;
            }
            GUILayout.EndVertical();
            GUILayout.EndArea();
        }

        /// <summary>
        /// Makes the click row just drawn a drag source. A press inside it stores the step index,
        /// click index and step id under "CourseData", leaving the other indices at -1. A drag
        /// inside it starts the drag. Both events are consumed so the node window does not act on
        /// them as well.
        /// </summary>
        void DragDropClickInteractionGUI(int stepIndex, int clickInteractionIndex, string stepID)
        {
            Event e = Event.current;
            switch (e.type)
            {
                case EventType.MouseDown:
                    // Only a press on this row starts a drag from it; presses on other rows are
                    // handled by their own calls.
                    if (!GUILayoutUtility.GetLastRect().Contains(e.mousePosition)) return;
                    DragAndDrop.PrepareStartDrag();
                    CourseNodeEventData courseNodeEventData = new CourseNodeEventData
                    {
                        stepIndex = stepIndex,
                        clickInteractionIndex = clickInteractionIndex,
                        stepID = stepID
                    };
                    DragAndDrop.SetGenericData("CourseData", courseNodeEventData);
                    e.Use();
                    break;
                case EventType.MouseDrag:
                    if (!GUILayoutUtility.GetLastRect().Contains(e.mousePosition)) return;
                    DragAndDrop.StartDrag("Starting Course Event Drag");
                    // Ends whatever activity the node window began for this press, so it does not
                    // keep running alongside the DragAndDrop operation.
                    NodeEditorWindow.currentActivity = NodeEditorWindow.NodeActivity.Idle;
                    e.Use();
                    break;
            }
        }
        
        /// <summary>
        /// Same flow as the click handler, but it sets only triggerInteractionIndex, which makes
        /// OnDropObjects create a trigger interaction node.
        /// </summary>
        void DragDropTriggerInteractionGUI(int stepIndex, int triggerInteractionIndex, string stepID)
        {
            Event e = Event.current;
            switch (e.type)
            {
                case EventType.MouseDown:
                    if (!GUILayoutUtility.GetLastRect().Contains(e.mousePosition)) return;
                    DragAndDrop.PrepareStartDrag();
                    CourseNodeEventData courseNodeEventData = new CourseNodeEventData
                    {
                        stepIndex = stepIndex,
                        triggerInteractionIndex = triggerInteractionIndex,
                        stepID = stepID
                    };
                    DragAndDrop.SetGenericData("CourseData", courseNodeEventData);
                    e.Use();
                    break;
                case EventType.MouseDrag:
                    if (!GUILayoutUtility.GetLastRect().Contains(e.mousePosition)) return;
                    DragAndDrop.StartDrag("Starting Course Event Drag");
                    NodeEditorWindow.currentActivity = NodeEditorWindow.NodeActivity.Idle;
                    e.Use();
                    break;
            }
        }
        
        /// <summary>
        /// Same flow as the click handler, but it sets only holdInteractionIndex, which leads to a
        /// hold interaction node on drop.
        /// </summary>
        void DragDropHoldInteractionGUI(int stepIndex, int holdInteractionIndex, string stepID)
        {
            Event e = Event.current;
            switch (e.type)
            {
                case EventType.MouseDown:
                    if (!GUILayoutUtility.GetLastRect().Contains(e.mousePosition)) return;
                    DragAndDrop.PrepareStartDrag();
                    CourseNodeEventData courseNodeEventData = new CourseNodeEventData
                    {
                        stepIndex = stepIndex,
                        holdInteractionIndex = holdInteractionIndex,
                        stepID = stepID
                    };
                    DragAndDrop.SetGenericData("CourseData", courseNodeEventData);
                    e.Use();
                    break;
                case EventType.MouseDrag:
                    if (!GUILayoutUtility.GetLastRect().Contains(e.mousePosition)) return;
                    DragAndDrop.StartDrag("Starting Course Event Drag");
                    NodeEditorWindow.currentActivity = NodeEditorWindow.NodeActivity.Idle;
                    e.Use();
                    break;
            }
        }
        
        /// <summary>
        /// Same flow as the click handler, but it sets only AtoBInteractionIndex, which leads to an
        /// AtoB interaction end-event node on drop.
        /// </summary>
        void DragDropAtoBInteractionGUI(int stepIndex, int AtoBInteractionIndex, string stepID)
        {
            Event e = Event.current;
            switch (e.type)
            {
                case EventType.MouseDown:
                    if (!GUILayoutUtility.GetLastRect().Contains(e.mousePosition)) return;
                    DragAndDrop.PrepareStartDrag();
                    CourseNodeEventData courseNodeEventData = new CourseNodeEventData
                    {
                        stepIndex = stepIndex,
                        AtoBInteractionIndex = AtoBInteractionIndex,
                        stepID = stepID
                    };
                    DragAndDrop.SetGenericData("CourseData", courseNodeEventData);
                    e.Use();
                    break;
                case EventType.MouseDrag:
                    if (!GUILayoutUtility.GetLastRect().Contains(e.mousePosition)) return;
                    DragAndDrop.StartDrag("Starting Course Event Drag");
                    NodeEditorWindow.currentActivity = NodeEditorWindow.NodeActivity.Idle;
                    e.Use();
                    break;
            }
        }

        /// <summary>
        /// Handles a drop on the graph: reads the three kinds of generic drag data and converts the
        /// mouse position to grid coordinates. Asset drops look only at objects[0], and only when
        /// no node is under the cursor and no course data came along. Course and variable drops are
        /// handled afterwards, regardless of those checks.
        /// </summary>
        public override void OnDropObjects(UnityEngine.Object[] objects)
        {
            TelraFen_Graph graph = (TelraFen_Graph) target;
            // The as casts yield null when a key holds nothing or another type, and each block
            // below runs only for a non-null payload.
            CourseNodeEventData courseData = DragAndDrop.GetGenericData("CourseData") as CourseNodeEventData;
            GraphVariableData graphVariableData = DragAndDrop.GetGenericData("GraphVariableData") as GraphVariableData;
            GraphGameObjectVariableData graphGameObjectVariableData = DragAndDrop.GetGenericData("GraphGameObjectVariableData") as GraphGameObjectVariableData;

            Vector2 nPos = NodeEditorWindow.current.WindowToGridPosition(Event.current.mousePosition);

            // Assets dropped onto an existing node create nothing here.
            if (objects.Length > 0 && !NodeEditorWindow.current.IsHoveringNode)
            {
                if (objects[0] is GameObject gameObject && courseData == null)
                {
                    var gameObjectNode = CreateNode(typeof(TelraFen_GameObjectNode), nPos) as TelraFen_GameObjectNode;
                    gameObjectNode.gameObject = gameObject;
                }

                if (objects[0] is TelraFen_Variable variable && courseData == null)
                {
                    // DisplayDialog returns true for the first button. Closing the dialog counts
                    // as the second button and so places the networked node.
                    if (EditorUtility.DisplayDialog("Variable Choice",
                            "Do you want to place a global variable or a networked synced global variable node?",
                            "Global", "Net Global"))
                    {
                        var globalVariableNode = CreateNode(typeof(TelraFen_GlobalVariableNode), nPos) as TelraFen_GlobalVariableNode;
                        globalVariableNode.globalVariable = variable;
                    }
                    else
                    {
                        var globalNetVariableNode = CreateNode(typeof(TelraFen_GlobalNetVariable), nPos) as TelraFen_GlobalNetVariable;
                        globalNetVariableNode.globalVariable = variable;
                    }
                }

                if (objects[0] is TelraFen_GameObjectNode gameObjectVariable && courseData == null)
                {
                    var globalGameObjectNode = CreateNode(typeof(TelraFen_GlobalGameObjectNode), nPos) as TelraFen_GlobalGameObjectNode;
                    globalGameObjectNode.gameObjectVariable = gameObjectVariable;
                }
                
                if (objects[0] is NodeEventSO flowEvent && courseData == null)
                {
                    // "Raise" gives a raise-event node and "Listen" or closing the dialog gives a
                    // listener node; either way the dropped event asset is assigned.
                    if (EditorUtility.DisplayDialog("Flow Event", "Do you want to Raise a Flow Event or Listen to it?",
                        "Raise", "Listen"))
                    {
                        var raiseEventNode = CreateNode(typeof(TelraFen_RaiseEventNode), nPos) as TelraFen_RaiseEventNode;
                        raiseEventNode.flowEvent = flowEvent;
                    }
                    else
                    {
                        var listenEventNode = CreateNode(typeof(TelraFen_EventListenerNode), nPos) as TelraFen_EventListenerNode;
                        listenEventNode.flowEvent = flowEvent;
                    }
                }
                
                if (objects[0] is NodeEventVariableSO flowVariableEvent && courseData == null)
                {
                    if (EditorUtility.DisplayDialog("Flow Event Variable", "Do you want to Raise a Flow Event Variable or Listen to it?",
                        "Raise", "Listen"))
                    {
                        var raiseEventVariableNode = CreateNode(typeof(TelraFen_RaiseEventVariableNode), nPos) as TelraFen_RaiseEventVariableNode;
                        raiseEventVariableNode.flowVariableEvent = flowVariableEvent;
                    }
                    else
                    {
                        var listenEventVariableNode = CreateNode(typeof(TelraFen_EventVariableListenerNode), nPos) as TelraFen_EventVariableListenerNode;
                        listenEventVariableNode.flowVariableEvent = flowVariableEvent;
                    }
                }
                
                if (objects[0] is VoiceBot voiceBot && courseData == null)
                {
                    // DisplayDialogComplex returns 0 for the first button, 1 for the second and 2
                    // for the third. Closing the dialog returns 1, so dismissing it places a TTS
                    // node.
                    int decision = EditorUtility.DisplayDialogComplex("VoiceBot", "Do you want to Use Dication or Text to Speech?", "Dication", "TTS", "StopTTS");
                    switch (decision)
                    {
                        case 0:
                            var dicateNode = CreateNode(typeof(TelraFen_VoiceDicationNode), nPos) as TelraFen_VoiceDicationNode;
                            dicateNode.voiceBot = voiceBot;
                            break;
                        case 1:
                            var ttsNode = CreateNode(typeof(TelraFen_TTSNode), nPos) as TelraFen_TTSNode;
                            ttsNode.voiceBot = voiceBot;
                            break;
                        case 2:
                            var cancelNode = CreateNode(typeof(TelraFen_StopTTSNode), nPos) as TelraFen_StopTTSNode;
                            cancelNode.voiceBot = voiceBot;
                            break;
                    }
                }

                if (objects[0] is AIBot aiBot && courseData == null)
                {
                    // "Conversation" gives a conversation node; "Reset" or closing the dialog
                    // gives a reset node bound to the same bot.
                    if (EditorUtility.DisplayDialog("AIBot", "Do you want to do a Conversation or Reset it?", "Conversation",
                            "Reset"))
                    {
                        var aiBotConversationNode = CreateNode(typeof(TelraFen_AIBotConversationNode), nPos) as TelraFen_AIBotConversationNode;
                        aiBotConversationNode.bot = aiBot;
                    }
                    else
                    {
                        var resetAIBotConversationNode = CreateNode(typeof(TelraFen_ResetAIBotConversationNode), nPos) as TelraFen_ResetAIBotConversationNode;
                        resetAIBotConversationNode.bot = aiBot;
                    }
                }
            }

            // The node kind is chosen by whichever index is not -1, and the drag handlers set only
            // one. A missing step id skips creation. ValidateCourseNode runs after the fields are
            // set so it sees the final step and index.
            if (courseData != null)
            {
                if (courseData.clickInteractionIndex != -1 && !string.IsNullOrEmpty(courseData.stepID))
                {
                    var courseClickInteractionNode = CreateNode(typeof(TelraFen_CourseClickInteractionNode), nPos) as TelraFen_CourseClickInteractionNode;
                    courseClickInteractionNode.stepIndex = courseData.stepIndex;
                    courseClickInteractionNode.stepID = courseData.stepID;
                    courseClickInteractionNode.clickInteractionIndex = courseData.clickInteractionIndex;
                    courseClickInteractionNode.ValidateCourseNode();
                }
                if (courseData.triggerInteractionIndex != -1 && !string.IsNullOrEmpty(courseData.stepID))
                {
                    var courseTriggerInteractionNode = CreateNode(typeof(TelraFen_CourseTriggerInteractionNode), nPos) as TelraFen_CourseTriggerInteractionNode;
                    courseTriggerInteractionNode.stepIndex = courseData.stepIndex;
                    courseTriggerInteractionNode.stepID = courseData.stepID;
                    courseTriggerInteractionNode.triggerInteractionIndex = courseData.triggerInteractionIndex;
                    courseTriggerInteractionNode.ValidateCourseNode();
                }
                if (courseData.holdInteractionIndex != -1 && !string.IsNullOrEmpty(courseData.stepID))
                {
                    var courseHoldInteractionNode = CreateNode(typeof(TelraFen_CourseHoldInteractionNode), nPos) as TelraFen_CourseHoldInteractionNode;
                    courseHoldInteractionNode.stepIndex = courseData.stepIndex;
                    courseHoldInteractionNode.stepID = courseData.stepID;
                    courseHoldInteractionNode.holdInteractionIndex = courseData.holdInteractionIndex;
                    courseHoldInteractionNode.ValidateCourseNode();
                }
                if (courseData.AtoBInteractionIndex != -1 && !string.IsNullOrEmpty(courseData.stepID))
                {
                    var courseAtoBInteractionNode = CreateNode(typeof(TelraFen_AtoBInteractionEndEventNode), nPos) as TelraFen_AtoBInteractionEndEventNode;
                    courseAtoBInteractionNode.stepIndex = courseData.stepIndex;
                    courseAtoBInteractionNode.stepID = courseData.stepID;
                    courseAtoBInteractionNode.AtoBInteractionIndex = courseData.AtoBInteractionIndex;
                    courseAtoBInteractionNode.ValidateCourseNode();
                }
            }

            // The return in the guard below leaves OnDropObjects entirely, which also skips the
            // GameObject-variable block.
            if (graphVariableData != null)
            {
                // It is easy to drag a variable node from one node window onto another,
                // so make sure the variable actually belongs to the current graph.
                if(graphVariableData.graphInstanceID != ((TelraFen_Graph)target).GetInstanceID()) return;
                
                // "Local" gives a plain graph variable node; "Net Synced" or closing the dialog
                // gives the networked node.
                if (EditorUtility.DisplayDialog("Net Choice",
                        "Do you want to place a graph variable or a networked synced graph variable node?",
                        "Local", "Net Synced"))
                {
                    var variableNode = CreateNode(typeof(TelraFen_GraphVariableNode), nPos) as TelraFen_GraphVariableNode;
                    variableNode.graphVariableID = graphVariableData.graphVariableID;
                    // The scene graph is resolved from the instance id captured when the drag
                    // began; instance ids hold only within the current editor session.
                    variableNode.InitializeGraphVariableNode(
                        (SceneGraphs.TelraFen_SceneGraph) EditorUtility.InstanceIDToObject(graphVariableData .sceneGraphInstanceID));
                    // The node asset is renamed after the variable obtained through
                    // initialization.
                    variableNode.name = variableNode.graphVariable.Name;
                }
                else
                {
                    var variableNode = CreateNode(typeof(TelraFen_GraphNetVariableNode), nPos) as TelraFen_GraphNetVariableNode;
                    variableNode.graphVariableID = graphVariableData.graphVariableID;
                    variableNode.InitializeGraphVariableNode(
                        (SceneGraphs.TelraFen_SceneGraph) EditorUtility.InstanceIDToObject(graphVariableData.sceneGraphInstanceID));
                    variableNode.name = variableNode.graphVariable.Name;
                }
            }
            
            if (graphGameObjectVariableData != null)
            {
                // It is easy to drag a variable node from one node window onto another,
                // so make sure the variable actually belongs to the current graph.
                if(graphGameObjectVariableData.graphInstanceID != ((TelraFen_Graph)target).GetInstanceID()) return;
                
                // No local or networked choice is offered here; GameObject variables always get
                // the same node type.
                var variableNode = CreateNode(typeof(TelraFen_GraphGameObjectVariableNode), nPos) as TelraFen_GraphGameObjectVariableNode;
                variableNode.graphGameObjectVariableID = graphGameObjectVariableData.graphGameObjectVariableID;
                variableNode.InitializeGraphGameObjectVariableNode(
                    (SceneGraphs.TelraFen_SceneGraph)EditorUtility.InstanceIDToObject(graphGameObjectVariableData.sceneGraphInstanceID));
                variableNode.name = variableNode.graphGameObjectVariable.Name;
            }
        }

        /// <summary>
        /// Fills width * height pixels with one color; Apply uploads them, and without it the
        /// texture would not show the set pixels. A 1x1 texture stretched as a background gives a
        /// flat tint.
        /// </summary>
        Texture2D MakeTex(int width, int height, Color col)
        {
            Color[] pix = new Color[width * height];

            for (int i = 0; i < pix.Length; ++i)
            {
                pix[i] = col;
            }

            Texture2D result = new Texture2D(width, height);
            result.SetPixels(pix);
            result.Apply();

            return result;
        }

        /// <summary>
        /// Builds each style once, when its field is null, and is called at the start of every
        /// panel draw.
        /// </summary>
        public void InitiStyles()
        {
            if (style == null)
            {
                style = new GUIStyle(NodeEditorResources.styles.nodeBody);
            }
            
            if(lClickStyle == null)
            {
                // Label rows use black text on their tint texture, captured at build time.
                lClickStyle = new GUIStyle(EditorStyles.label);
                lClickStyle.normal.background = clickBackground;
                lClickStyle.normal.textColor = Color.black;
            }
            
            if(lHoldStyle == null)
            {
                lHoldStyle = new GUIStyle(EditorStyles.label);
                lHoldStyle.normal.background = holdBackground;
                lHoldStyle.normal.textColor = Color.black;
            }

            if(lTriggerStyle == null)
            {
                lTriggerStyle = new GUIStyle(EditorStyles.label);
                lTriggerStyle.normal.background = triggerBackground;
                lTriggerStyle.normal.textColor = Color.black;
            }
            
            if(lAtoBStyle == null)
            {
                lAtoBStyle = new GUIStyle(EditorStyles.label);
                lAtoBStyle.normal.background = AtoBBackground;
                lAtoBStyle.normal.textColor = Color.black;
            }
            
            // A fixed 150 px width with clipping keeps long step titles on one line inside the 200
            // px panel.
            if (fStyle == null)
            {
                fStyle = new GUIStyle(EditorStyles.foldout);
                fStyle.clipping = TextClipping.Clip;
                fStyle.fixedWidth = 150f;
            }
        }
    }
    
    /// <summary>
    /// Payload for a course row drag. Indices default to -1, meaning unset, and the drag handlers
    /// set only one of them, which OnDropObjects uses to pick the node type; stepIndex and stepID
    /// are copied onto the new node.
    /// </summary>
    [Serializable]
    public class CourseNodeEventData
    {
        public string stepID;
        public int stepIndex = -1;
        public int clickInteractionIndex = -1;
        public int triggerInteractionIndex = -1;
        public int holdInteractionIndex = -1;
        public int AtoBInteractionIndex = -1;
    }
    
    /// <summary>
    /// Payload for dragging a graph variable: its id, the instance id of the scene graph that
    /// resolves it, and the instance id of its owning graph, which OnDropObjects compares with the
    /// target graph before creating a node.
    /// </summary>
    [Serializable]
    public class GraphVariableData
    {
        public string graphVariableID;
        public int sceneGraphInstanceID;
        public int graphInstanceID;
    }
    
    /// <summary>
    /// Same shape as GraphVariableData but for GameObject variables, read under the
    /// "GraphGameObjectVariableData" key.
    /// </summary>
    [Serializable]
    public class GraphGameObjectVariableData
    {
        public string graphGameObjectVariableID;
        public int sceneGraphInstanceID;
        public int graphInstanceID;
    }
}
