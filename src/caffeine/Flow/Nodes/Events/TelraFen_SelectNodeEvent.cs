/*
 * Runs a flow branch for a chosen SelectEventType on a collider. Setup attaches a
 * TelraFen_SelectEvent component to the collider's GameObject and passes it this node and the
 * type. Event fires the connected next node, running setup lazily if needed. The editor draws the
 * entry arrow and port, then the type and collider fields.
 */
using System;
using Caffeine.Flow.Nodes.Actions;
using Caffeine.Flow.Scripts;
using Caffeine.Flow.Scripts.Networking;
using UnityEditor;
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Events
{
    [CreateNodeMenu("Flow/Events/Select Event")]
    public class TelraFen_SelectNodeEvent : TelraFen_EventNode
    {
        [NodeEnum] public SelectEventType eventType;

        [Input(typeConstraint = TypeConstraint.Inherited, connectionType = ConnectionType.Override)]
        public Collider collider;

        private TelraFen_SelectEvent selectObject;

        public override void InitializeEventConnectedNodes()
        {
            // Output Connections
            NodePort entryPort = GetOutputPort("entry");
            _nextNode = entryPort.node == null || entryPort.Connection == null
                ? null
                : (TelraFen_UpdatableNode)entryPort.Connection.node;

            // Input Connections
            NodePort varPort = GetInputPort("collider");
            // A wired collider replaces the inline one. With no collider at all, setup stops
            // before setting initialized, so each Event call tries it again.
            if (varPort.Connection != null) collider = GetInputValue<Collider>("collider");

            if (collider == null) return;
            selectObject = collider.gameObject.AddComponent<TelraFen_SelectEvent>();
            selectObject.node = this;
            // eventType is handed to the component only here; later changes on the node are not
            // sent again.
            selectObject.type = eventType;
            initialized = true;
        }

        public void Event()
        {
            if (!initialized) InitializeEventConnectedNodes();

            // Run the Next Node
            if (_nextNode != null) _nextNode.Event();
        }
    }

    [CustomNodeEditor(typeof(TelraFen_SelectNodeEvent))]
    public class TelraFen_SelectNodeEventEditor : NodeEditor
    {
        public override void OnBodyGUI()
        {
            // Update Serialized Object
            serializedObject.Update();

            NodePort entry = ((TelraFen_SelectNodeEvent)target).GetOutputPort("entry");
            Rect rect = GUILayoutUtility.GetLastRect();
            // Widening by the port's right padding moves the arrow and port to the node's right
            // edge. With a 200-wide rect and padding 8, the width becomes 208, the arrow starts at
            // x 204, and the port sits 208 right of the rect's origin and 32 below it.
            rect.width += NodeEditorWindow.current.graphEditor.GetPortStyle(entry).padding.right;

            // Make Rect for Texture
            Rect arrowRect = new(rect.width - 4, rect.y + 30, 20, 20);

            // Draw Entry Arrow
            GUI.DrawTexture(arrowRect, FlowEditorResources.entryArrow);

            Vector2 entryRecPos = rect.position + new Vector2(rect.width, 32);
            NodeEditorGUILayout.PortField(entryRecPos, entry);

            // Leaves room under the arrow so that the fields below do not overlap it.
            EditorGUILayout.Space(25);
            // Get Nodes Fields
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("eventType"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("collider"), true);

            // Apply Property Modifications
            serializedObject.ApplyModifiedProperties();
        }
    }
}
