/*
 * Base event node for the flow graph. An optional boolean enabled input gates whether firing
 * passes control to the updatable node on the entry output. InitEvent resolves both connections
 * once, then on each call re-reads a connected enabled input and calls Event on the next node. The
 * node editor draws the enabled field and the entry port with an arrow, and its info icon warns
 * that startup takes a few frames. A separate inspector for this type and its subclasses offers a
 * Play Event button in play mode, which calls the next node without checking enabled.
 */
using UnityEngine;
using XNode;
using XNodeEditor;
using System.Linq;
using Caffeine.Flow.Nodes.Actions;
using UnityEditor;

namespace Caffeine.Flow.Nodes.Events
{
    [CreateNodeMenu("")]
    public class TelraFen_EventNode : TelraFen_Node
    {
        [Input(ShowBackingValue.Always, ConnectionType.Multiple, typeConstraint = TypeConstraint.Strict, backingValue=ShowBackingValue.Never)] public bool enabled = true;

        // Output -> The next node to be executed
        [Output(ShowBackingValue.Never, ConnectionType.Multiple, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)]public EventPort entry;
        
        /// <summary>
        /// Cached by InitializeEventConnectedNodes. InitEvent does not resolve it again after
        /// initialized is set.
        /// </summary>
        public TelraFen_UpdatableNode _nextNode;
        public Node _enabledNode;

        public bool _allowEvent;
        public bool initialized = false;

        public virtual void InitializeEventConnectedNodes()
        {
            // Get enabled node
            var priorEnabledPort = GetInputPort("enabled");
            _enabledNode = priorEnabledPort.Connection != null ? priorEnabledPort.Connection.node : null;
            if (_enabledNode == null)
            {
                _allowEvent = true; // Default to true if there is no enabled node.
            } else if(GetInputValue("enabled", false))
            {
                // A true input sets _allowEvent to true. A false input leaves the previous value
                // until InitEvent reads the port.
                _allowEvent = GetInputValue("enabled", false);
            }

            // Get entry node
            var nextNodePort = GetOutputPort("entry");
            _nextNode = nextNodePort.Connection != null ? nextNodePort.Connection.node as TelraFen_UpdatableNode : null;

            initialized = true;
        }

        public virtual void InitEvent()
        {
            if (!initialized) InitializeEventConnectedNodes();

            if(_enabledNode != null)
            {
                // A connected enabled input is read each time the event fires, so it can switch
                // the event on or off between firings.
                _allowEvent = GetInputValue("enabled", false);
            }

            if (_allowEvent && _nextNode != null)
            {
                _nextNode.Event();
            }
        }
    }

    [CustomNodeEditor(typeof(TelraFen_EventNode))]
    public class TelraFen_EventNodeEditor : TelraFen_NodeEditor
    {
        private readonly GUIContent _warningGUI = EditorGUIUtility.IconContent("console.infoicon.sml");

        public override void OnBodyGUI()
        {
            serializedObject.Update();
            Rect rect = GUILayoutUtility.GetLastRect();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("enabled"));
            var prevEnabledPort = ((TelraFen_EventNode)target).GetOutputPort("entry");

            rect.width += NodeEditorWindow.current.graphEditor.GetPortStyle(prevEnabledPort).padding.right;
            // Uses a fixed y of 34 rather than an offset from the previous rect.
            Rect textureRect = new Rect(rect.width - 4, 34, 20, 20);
            GUI.DrawTexture(textureRect, FlowEditorResources.entryArrow);
            Vector2 nextNodeLocation = rect.position + new Vector2(rect.width, 32);
            NodeEditorGUILayout.PortField(nextNodeLocation, prevEnabledPort);
            serializedObject.ApplyModifiedProperties();
            
        }

        protected override void OnInfoGUI()
        {
            if (string.IsNullOrEmpty(_warningGUI.tooltip))
            {
                // The tooltip is set once on first draw and then reused.
                _warningGUI.tooltip = "The system uses the first few frames to initialize on startup. Keep this in mind when using Awake, Start, etc.";
            }
            TelraFen_NodeEditorUtility.DrawIcon(_warningGUI);
        }
    }

    /// <summary>
    /// Inherits from this node style, so we can get global updatables for event logic
    /// </summary>
    [CustomEditor(typeof(TelraFen_EventNode), true)]
    public class GlobalEventNodeEditor : UnityEditor.Editor
    {
        TelraFen_EventNode _eventNode;
        TelraFen_EventNode eventNode => _eventNode != null ? _eventNode : (_eventNode = target as TelraFen_EventNode);

        public override void OnInspectorGUI()
        {
            serializedObject.Update();
            if (Application.isPlaying)
            {
                if (GUILayout.Button("Play Event"))
                {
                    if(eventNode._nextNode != null)
                    {
                        // Calls the next node directly, so the enabled input and _allowEvent play
                        // no part.
                        eventNode._nextNode.Event();
                    }
                }
            }

            serializedObject.ApplyModifiedProperties();
        }
    }
}
