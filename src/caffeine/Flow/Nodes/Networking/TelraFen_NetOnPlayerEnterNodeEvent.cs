/*
 * Network event node that forwards Event calls to the updatable node wired to its entry output,
 * plus an editor that draws that output with an arrow. The target is resolved by InitNetNode or,
 * lazily, on an Event call. Until a target is found, the lookup repeats on each Event. StartEvent
 * and EndEvent do nothing.
 */
using Caffeine.Flow.Nodes.Actions;
using Caffeine.Flow.Nodes.Networking.Events;
using UnityEditor;
using UnityEngine;
using XNode;
using XNodeEditor;


namespace Caffeine.Flow.Nodes.Networking
{
    [CreateNodeMenu("Flow/Networking/Events/Net OnPlayerEnter")]
    public class TelraFen_NetOnPlayerEnterNodeEvent : TelraFen_NetEventNode
    {
        [Output(ShowBackingValue.Never, ConnectionType.Override)] public EventPort entry;
        
        private bool initialized = false;
        private TelraFen_UpdatableNode _nextNode;
        
        public void InitializeEvent()
        {
            NodePort entryConnection = GetOutputPort("entry").Connection;
            _nextNode = entryConnection?.node as TelraFen_UpdatableNode;
            
            // initialized stays false when nothing usable is connected, so Event retries the
            // lookup later instead of keeping a null result for good.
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
            if (!initialized) InitializeEvent();
            // With no connected updatable node, _nextNode is null here and nothing runs.
            _nextNode?.Event();
        }
    }
    
    [CustomNodeEditor(typeof(TelraFen_NetOnPlayerEnterNodeEvent))]
    public class TelraFen_NetOnPlayerEnterNodeEventEditor : NodeEditor
    {
        public override void OnBodyGUI()
        {
            // Calling Update before drawing and ApplyModifiedProperties after it keeps inspector
            // edits in sync with the node.
            serializedObject.Update();
            // The last layout rect anchors the port, and its width is widened by the port style's
            // right padding. For example, a width of 200 and a padding of 10 put the arrow at x
            // 206 and the port at the rect position plus (210, 32).
            Rect nodeRect = GUILayoutUtility.GetLastRect();
            EditorGUILayout.Space();
            EditorGUILayout.Space();
            EditorGUILayout.Space();
            NodePort exitPort = ((TelraFen_NetOnPlayerEnterNodeEvent) target).GetOutputPort("entry");
            nodeRect.width += NodeEditorWindow.current.graphEditor.GetPortStyle(exitPort).padding.right;
            Rect arrowRect = new Rect(nodeRect.width - 4, 34, 20, 20);
            GUI.DrawTexture(arrowRect, FlowEditorResources.entryArrow);  
            var rightOutputPosition = nodeRect.position + new Vector2(nodeRect.width, 32);
            
            NodeEditorGUILayout.PortField(rightOutputPosition, exitPort);
            serializedObject.ApplyModifiedProperties();
        }
    }
}
