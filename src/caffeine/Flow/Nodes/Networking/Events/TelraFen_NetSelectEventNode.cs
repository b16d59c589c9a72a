/*
 * Runs the node on the entry port when a collider is pressed or released, as eventType chooses.
 * InitializeEvent finds the next node and the collider, then adds a TelraFen_NetSelectEvent to the
 * collider's GameObject that points back here. It runs from InitNetNode, or lazily from Event.
 * StartEvent and EndEvent flip the component's isPressed flag and call Event only on the matching
 * edge.
 */
using Caffeine.Flow.Nodes.Actions;
using Caffeine.Flow.Scripts.Networking;
using Caffeine.Flow.Nodes.Networking.Events;
using Sirenix.OdinInspector;
using UnityEditor;
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Networking.Events
{
    [Node.CreateNodeMenu ("Flow/Networking/Events/Net Select Event")]
    public class TelraFen_NetSelectNodeEvent : TelraFen_NetEventNode
    {
        // Inputs 
        [NodeEnum]
        public SelectEventType eventType;
        /// <summary>
        /// The inline value holds unless a connection supplies one during InitializeEvent.
        /// </summary>
        [Input (ShowBackingValue.Unconnected, ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public Collider collider;

        // Outputs
        [Output (ShowBackingValue.Never, ConnectionType.Override)] public EventPort entry;
        /// <summary>
        /// Stays false until a collider is found, and until then each Event call retries
        /// InitializeEvent.
        /// </summary>
        bool initialized = false;

        // Private vars
        TelraFen_UpdatableNode _nextNode;
        TelraFen_NetSelectEvent selectObject;

        public void InitializeEvent () {
            // Populate next node ref
            var _next = this.GetOutputPort ("entry").Connection;
            // A missing or non-updatable connection leaves _nextNode null, and Event then calls
            // nothing.
            _nextNode = _next?.node as TelraFen_UpdatableNode;

            // Checks for connected input
            var input = this.GetInputPort ("collider").Connection;
            if (input != null) {
                collider = GetInputValue ("collider", (Collider) null);
            }
            if (collider != null) {

                selectObject = collider.gameObject.AddComponent<TelraFen_NetSelectEvent> ();
                selectObject.node = this;
                selectObject.type = eventType;
                initialized = true;
            }
        }

        public override void StartEvent () {
            // isPressed guards the edge: a repeat start while pressed does nothing, so
            // OnSelectDown fires once per press.
            if (!selectObject.isPressed) {
                selectObject.isPressed = true;
                if (selectObject.type == SelectEventType.OnSelectDown) {
                    Event();
                }
            }
        }

        public override void EndEvent () {
            // Only the first end after a press clears the flag, and only OnSelectUp then fires.
            if (selectObject.isPressed) {
                selectObject.isPressed = false;
                if (selectObject.type == SelectEventType.OnSelectUp) {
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

    [CustomNodeEditor (typeof (TelraFen_NetSelectNodeEvent))]
    public class TelraFen_TriggerNodeEventEditor : NodeEditor {
        public override void OnBodyGUI () {
            serializedObject.Update ();

            NodePort port = target.GetOutputPort ("entry");

            // The arrow and port are placed from the last layout rect, widened by the port style's
            // right padding, so they sit at the node's right edge.
            Rect o_rect = GUILayoutUtility.GetLastRect ();
            o_rect.width += NodeEditorWindow.current.graphEditor.GetPortStyle (port).padding.right;

            var EntryTex = new Rect (o_rect.width - 4, o_rect.y + 30, 20, 20);
            GUI.DrawTexture (EntryTex, FlowEditorResources.netEntryArrow);

            var EntryPos = (o_rect.position + new Vector2 (o_rect.width, 32));
            NodeEditorGUILayout.PortField (EntryPos, port);

            // Leaves 25 pixels so the fields start below the hand-placed arrow and port.
            EditorGUILayout.Space (25);
            //Property Fields
            NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("eventType"), true);
            NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("collider"), true);
            serializedObject.ApplyModifiedProperties ();
        }
    }

}
