/*
 * Turns collisions on a scene object into flow events. On initialization the node resolves its
 * entry connection, takes the target object from the connected input or else from the backing
 * field, and attaches a TelraFen_CollisionEvent component that holds this node and the chosen
 * event type. ColliderEvent stores the other object for the output port and then fires the next
 * node. The editor class draws the entry port with an arrow texture at the top right, then the
 * event type and both object fields.
 */
using Caffeine.Flow.Nodes.Actions;
using Caffeine.Flow.Scripts;
using System;
using UnityEditor;
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Events
{
    
    [CreateNodeMenu("Flow/Events/Collision Event")]
    public class TelraFen_CollisionNodeEvent : TelraFen_EventNode
    {
        [NodeEnum] public CollisionEventType eventType;

        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected)]
        public GameObject gameObject;
        TelraFen_CollisionEvent collisionObject;

        [Output(ShowBackingValue.Never, typeConstraint = TypeConstraint.None)]
        public GameObject otherGameObject;
        /// <summary>
        /// Cached so that GetDelegate hands out the same delegate instance on every call instead of
        /// creating a new one each time.
        /// </summary>
        Func<GameObject> output;

        /// <summary>
        /// Ignores fieldName, so every requested output is served by Output. Output reads
        /// otherGameObject when it is called, so readers get the most recent collider.
        /// </summary>
        public override Delegate GetDelegate(string fieldName)
        {
            if(output == null)
            {
                output = Output;
            }
            return output;
        }

        public GameObject Output()
        {
            return otherGameObject;
        }

        // Collision node will have a game object input port and auto generate a game object variable for use
        // Output will be the collider game object
        public override void InitializeEventConnectedNodes()
        {
            #region Base Event Behavior
            // Next node event
            var nextNodePort = GetOutputPort("entry");
            // If the entry connection is not an updatable node, _nextNode stays null and the event
            // fires nothing.
            _nextNode = nextNodePort.Connection != null ? nextNodePort.Connection.node as TelraFen_UpdatableNode : null;

            // Add collision event to gameObject input
            var gameObjectPort = GetInputPort("gameObject");
            // A connected input overrides the value set in the inspector. Without a connection,
            // the backing field is used as it stands.
            if (gameObjectPort.Connection != null)
            {
                gameObject = GetInputValue("gameObject", (GameObject)null);
            }

            // Cannot initialize, without valid game object.
            if (gameObject != null)
            {
                // Each successful pass adds another component, and initialized stops ColliderEvent
                // from repeating this. With no object, initialized stays false, so the next
                // ColliderEvent tries again.
                collisionObject = gameObject.AddComponent<TelraFen_CollisionEvent>();
                collisionObject.node = this;
                collisionObject.type = eventType;

                initialized = true;
            }
            #endregion
        }

        public void ColliderEvent(GameObject gO)
        {
            // Set before initialization and before firing, so the output already holds the
            // collider when the next node reads it.
            otherGameObject = gO;

            if (!initialized) InitializeEventConnectedNodes();

            if (_nextNode != null) _nextNode.Event();
        }
    }

    [CustomNodeEditor(typeof(TelraFen_CollisionNodeEvent))]
    public class TelraFen_CollisionNodeEventEditor : NodeEditor
    {
        public override void OnBodyGUI()
        {
            serializedObject.Update();
            TelraFen_CollisionNodeEvent node = (TelraFen_CollisionNodeEvent)target;

            // Next node event
            var nextNodePort = node.GetOutputPort("entry");
            
            // Draw right padded texture for labeled entry event
            Rect rect = GUILayoutUtility.GetLastRect();
            rect.width += NodeEditorWindow.current.graphEditor.GetPortStyle(nextNodePort).padding.right;
            // Places the 20 px arrow 4 px inside the padded right edge and 30 px below the
            // previous control's top.
            Rect textureRect = new Rect(rect.width - 4, rect.y + 30, 20, 20);
            GUI.DrawTexture(textureRect, FlowEditorResources.entryArrow);
            
            Vector2 nextNodeLocation = rect.position + new Vector2(rect.width, 32);
            NodeEditorGUILayout.PortField(nextNodeLocation, nextNodePort);
            // Reserves 25 px so the fields below do not overlap the hand-placed port and arrow.
            EditorGUILayout.Space(25);

            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("eventType"));
            // Get game label.
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("gameObject"));
            // Get game label.
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("otherGameObject"));
            serializedObject.ApplyModifiedProperties();
        }
    }
}
