/*
 * Draws the body of TelraFen_TriggerNodeEvent: its entry output port sits on the node's right edge
 * beside an arrow texture, above the eventType, gameObject and otherGameObject fields.
 * TelraFen_UpdateNode has no members of its own and only adds an Update entry under Flow/Events in
 * the create menu.
 */
using Caffeine.Flow.Nodes.Logic;
using UnityEditor;
using UnityEngine;
using UnityEngine.UIElements;
using XNode;
using XNodeEditor;
using Node = XNode.Node;

namespace Caffeine.Flow.Nodes.Events
{
    [CustomNodeEditor(typeof(TelraFen_TriggerNodeEvent))]
    public class TelraFen_TriggerNodeEventEditor : NodeEditor {
        public override void OnBodyGUI() {

            serializedObject.Update();

            NodePort outputPort = ((TelraFen_TriggerNodeEvent)target).GetOutputPort("entry");

            Rect rect = GUILayoutUtility.GetLastRect();
            // Adding the port style's right padding pushes the port, drawn at rect.width, out to
            // the node's edge; the arrow sits 4 units left of it.
            rect.width += NodeEditorWindow.current.graphEditor.GetPortStyle(outputPort).padding.right;

            Rect arrowRect = new Rect(rect.width - 4, rect.y + 30, 20, 20);

            GUI.DrawTexture(arrowRect, FlowEditorResources.entryArrow);

            
            Vector2 portPosition = rect.position + new Vector2(rect.width, 32);
            NodeEditorGUILayout.PortField(portPosition, outputPort);
            EditorGUILayout.Space(25);

            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("eventType"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("gameObject"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("otherGameObject"), true);


            serializedObject.ApplyModifiedProperties();
        }
    }

    [CreateNodeMenu("Flow/Events/Update")]
    public class TelraFen_UpdateNode : TelraFen_EventNode {
    }
}
