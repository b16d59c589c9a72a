/*
 * Runs the node on the entry port at the start or end of a trigger between two GameObjects, as
 * eventType chooses. InitializeEvent finds the next node and both objects, then adds a
 * TelraFen_NetTriggerEvent to gameObjectA and hands it gameObjectB and this node. It runs from
 * InitNetNode, or lazily from Event. StartEvent and EndEvent flip the component's insideTrigger
 * flag and call Event only on the matching edge. The editor places the entry port by hand, then
 * draws the fields.
 */
using Caffeine.Flow.Nodes.Actions;
using Caffeine.Flow.Scripts;
using Caffeine.Flow.Scripts.Networking;
using Sirenix.OdinInspector;
using UnityEditor;
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Networking.Events
{
    [Node.CreateNodeMenu ("Flow/Networking/Events/Net Trigger Event")]
    public class TelraFen_NetTriggerNodeEvent : TelraFen_NetEventNode
    {
        // Inputs 
        [NodeEnum] public TriggerEventType eventType;
        /// <summary>
        /// Both inputs keep their inline values unless a connection supplies one during
        /// InitializeEvent.
        /// </summary>
        [Input (ShowBackingValue.Unconnected, ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public GameObject gameObjectA;
        [Input (ShowBackingValue.Unconnected, ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public GameObject gameObjectB;

        // Outputs
        [Output (ShowBackingValue.Never, ConnectionType.Override)] public EventPort entry;
        bool initialized = false;

        // Private vars
        TelraFen_UpdatableNode _nextNode;
        TelraFen_NetTriggerEvent triggerObject;

        public void InitializeEvent () {
            // Populate next node ref
            var _next = this.GetOutputPort ("entry").Connection;
            // A missing or non-updatable connection leaves _nextNode null, so Event calls nothing.
            _nextNode = _next?.node as TelraFen_UpdatableNode;

            // Checks for connected input
            var input = this.GetInputPort ("gameObjectA").Connection;
            if (input != null) {
                gameObjectA = GetInputValue ("gameObjectA", (GameObject) null);
            }
            var input2 = this.GetInputPort ("gameObjectB").Connection;
            if (input2 != null) {
                gameObjectB = GetInputValue ("gameObjectB", (GameObject) null);
            }
            // Both objects are needed: if either is null, nothing is added, initialized stays
            // false, and each later Event retries.
            if (gameObjectA != null && gameObjectB != null) {

                triggerObject = gameObjectA.AddComponent<TelraFen_NetTriggerEvent> ();
                triggerObject.gameObjectB = gameObjectB;

                triggerObject.node = this;
                triggerObject.type = eventType;
                initialized = true;
            }
        }

        public override void StartEvent () {

            // Two StartEvent calls in a row fire at most once: the first sets insideTrigger, and
            // the second sees it set and returns.
            if (!triggerObject.insideTrigger) {
                triggerObject.insideTrigger = true;

                if (triggerObject.type == TriggerEventType.OnEnter) {
                    Event();
                }
            }
        }

        public override void EndEvent () {
            // Only an end after a start clears the flag, and only OnExit then fires.
            if (triggerObject.insideTrigger) {
                triggerObject.insideTrigger = false;

                if (triggerObject.type == TriggerEventType.OnExit) {
                    Event();
                } 
            }
        }

        public override void Event () {
            if (!initialized) InitializeEvent ();
            if (_nextNode != null) _nextNode.Event ();
        }

        public override void InitNetNode () {
            InitializeEvent ();
        }
    }

    [CustomNodeEditor (typeof (TelraFen_NetTriggerNodeEvent))]
    public class TelraFen_NetTriggerNodeEventEditor : NodeEditor {
        public override void OnBodyGUI () {
            serializedObject.Update ();

            NodePort port = target.GetOutputPort ("entry");

            Rect o_rect = GUILayoutUtility.GetLastRect ();
            o_rect.width += NodeEditorWindow.current.graphEditor.GetPortStyle (port).padding.right;

            // The arrow is 20 by 20 at the width minus 4, 30 below the rect top; the port handle
            // sits 32 below, at the widened right edge.
            var EntryTex = new Rect (o_rect.width - 4, o_rect.y + 30, 20, 20);
            GUI.DrawTexture (EntryTex, FlowEditorResources.netEntryArrow);

            var EntryPos = (o_rect.position + new Vector2 (o_rect.width, 32));
            NodeEditorGUILayout.PortField (EntryPos, port);

            // Leaves 25 pixels so the fields start below the hand-placed arrow and port.
            EditorGUILayout.Space (25);
            //Property Fields
            NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("eventType"), true);
            NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("gameObjectA"), true);
            NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("gameObjectB"), true);
            serializedObject.ApplyModifiedProperties ();
        }
    }

}
