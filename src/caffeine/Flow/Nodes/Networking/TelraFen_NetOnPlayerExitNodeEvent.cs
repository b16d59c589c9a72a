/*
 * Network event node that passes Event on to the TelraFen_UpdatableNode connected to its entry
 * output, resolving it through InitNetNode or on demand. StartEvent and EndEvent are empty. The
 * paired editor draws the entry output at the node's right edge, next to the entry arrow texture.
 */
using Caffeine.Flow.Nodes.Actions;
using Caffeine.Flow.Nodes.Networking.Events;
using UnityEditor;
using UnityEngine;
using XNode;
using XNodeEditor;


namespace Caffeine.Flow.Nodes.Networking
{
    [CreateNodeMenu("Flow/Networking/Events/Net OnPlayerExit")]
    public class TelraFen_NetOnPlayerExitNodeEvent : TelraFen_NetEventNode
    {
        [Output(ShowBackingValue.Never, ConnectionType.Override)] public EventPort entry;
        
        private bool initialized = false;

        private TelraFen_UpdatableNode _nextNode;
        public void InitializeEvent()
        {
            NodePort entryConnection = GetOutputPort("entry").Connection;
            // A connection to something other than an TelraFen_UpdatableNode leaves _nextNode null.
            _nextNode = entryConnection?.node as TelraFen_UpdatableNode;
            
            // The flag is set only on success, so a connection made after InitNetNode is still
            // picked up by a later Event.
            if (_nextNode != null) initialized = true;
        }

        public override void InitNetNode()
        {
            this.InitializeEvent();
        }

        public override void StartEvent() { }

        public override void EndEvent() { }

        public override void Event()
        {
            // This covers an Event that arrives before InitNetNode, or before the connection
            // existed.
            if (!initialized) InitializeEvent();
            // If the lookup still finds nothing, there is no node to forward control to.
            if (_nextNode != null) _nextNode.Event();
        }
    }
    
    [CustomNodeEditor(typeof(TelraFen_NetOnPlayerExitNodeEvent))]
    public class TelraFen_NetOnPlayerExitNodeEventEditor : NodeEditor
    {
        public override void OnBodyGUI()
        {
            serializedObject.Update();
            // The rect is widened by the exit port's right padding. For example, a width of 180
            // and a padding of 10 put the arrow at x 186 and the port at the rect position plus
            // (190, 32).
            Rect nodeRect = GUILayoutUtility.GetLastRect();
            EditorGUILayout.Space();
            EditorGUILayout.Space();
            EditorGUILayout.Space();
            NodePort exitPort = ((TelraFen_NetOnPlayerExitNodeEvent) target).GetOutputPort("entry");
            nodeRect.width += NodeEditorWindow.current.graphEditor.GetPortStyle(exitPort).padding.right;
            // The arrow and the port use fixed vertical offsets of 34 and 32 rather than values
            // from the layout, so they stay near the top of the node.
            Rect arrowRect = new Rect(nodeRect.width - 4, 34, 20, 20);
            GUI.DrawTexture(arrowRect, FlowEditorResources.entryArrow);  
            var rightOutputPosition = nodeRect.position + new Vector2(nodeRect.width, 32);
            NodeEditorGUILayout.PortField(rightOutputPosition, exitPort);
            
            // Writes any edits made during drawing back to the node.
            serializedObject.ApplyModifiedProperties();
        }
    }
}
