/*
 * A branch node that, when its Event fires, reads a boolean condition and hands control to the
 * node linked to either its True or its False output. Targets are looked up from the output ports
 * on first use and then cached. If the chosen side has no link, the flow stops there. The editor
 * draws the entry input with an arrow on the left and arrows beside the True and False outputs.
 */
using Caffeine.Flow.Nodes.Actions;
using UnityEditor;
using UnityEngine;
using XNode;
using XNodeEditor;
using Node = XNode.Node;

namespace Caffeine.Flow.Nodes.Logic {
    [CreateNodeMenu("Flow/Logic/Branch")]
    public class TelraFen_BranchNode : TelraFen_UpdatableNode {

        [Input(ShowBackingValue.Unconnected, ConnectionType.Override)] public bool condition;
        [Output(typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)] public EventPort True;
        [Output(typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)] public EventPort False;

        /// <summary>
        /// Cached targets: once a link is found it is kept, and the port is not read again on later
        /// calls.
        /// </summary>
        TelraFen_UpdatableNode _trueNextNode;
        TelraFen_UpdatableNode _falseNextNode;


        TelraFen_UpdatableNode TrueNextNode {
            get {
                if (_trueNextNode == null) {
                    NodePort outputPort = GetOutputPort("True").Connection;
                    // Throws an invalid cast if the connected node is not a TelraFen_UpdatableNode.
                    _trueNextNode = outputPort != null ? (TelraFen_UpdatableNode)outputPort.node : null;
                }
                return _trueNextNode;
            }
        }
        TelraFen_UpdatableNode FalseNextNode {
            get {

                if (_falseNextNode == null ) {
                    NodePort outputPort = GetOutputPort("False").Connection;
                    _falseNextNode = outputPort != null ? (TelraFen_UpdatableNode) outputPort.node : null;
                }
                return _falseNextNode;
            }
        }
        public override void Main() {

        }

        public override void Event() {
            // Runs the inherited setup only while initialized is still false, so it happens before
            // the first branch is taken.
            if(!initialized)
                InitializeConnectedNodes();


            // Uses the linked value, or the condition field when nothing is connected. For
            // example, an unlinked node with condition ticked always takes the True path.
            if (GetInputValue<bool>("condition", condition) == true) {
                // Main runs only when a target exists, and then the target's Event continues the
                // chain.
                if (TrueNextNode != null) {
                    Main();
                    TrueNextNode.Event();
                }
            } else {
                if (FalseNextNode != null) {
                    Main();
                    FalseNextNode.Event();
                }
            }
        }

    }

    [CustomNodeEditor(typeof(TelraFen_BranchNode))]
    public class TelraFen_BranchNodeEditor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI() {
            
            serializedObject.Update();

            NodePort inputPort = ((TelraFen_UpdatableNode)target).GetInputPort("entry");
            // The entry port is drawn at a fixed spot on the left edge, with its arrow at (14, 34)
            // just beside it; the Space call below reserves that height.
            NodeEditorGUILayout.PortField(new Vector2(0, 36),inputPort);
            Rect arrowRect = new Rect(14,34,20,20);

            GUI.DrawTexture(arrowRect, FlowEditorResources.entryArrow);

            EditorGUILayout.Space(20);

            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("condition"), true);
            
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("True"), true);

            NodePort outputPort = ((TelraFen_BranchNode)target).GetOutputPort("True");

            Rect rect = GUILayoutUtility.GetLastRect();
            // The last rect is the True field. Adding the port style's right padding and stepping
            // 36 units back places the arrow by the port, and the same offset is used for False
            // below.
            rect.width += NodeEditorWindow.current.graphEditor.GetPortStyle(outputPort).padding.right;

            Rect arrowRectTrue = new Rect(rect.width -36, rect.y - 2, 20, 20);

            GUI.DrawTexture(arrowRectTrue, FlowEditorResources.entryArrow);

            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("False"), true);
            
            NodePort outputPort2 = ((TelraFen_BranchNode)target).GetOutputPort("False");

            Rect rect2 = GUILayoutUtility.GetLastRect();
            rect2.width += NodeEditorWindow.current.graphEditor.GetPortStyle(outputPort2).padding.right;

            Rect arrowRectFalse = new Rect(rect2.width - 36, rect2.y - 2, 20, 20);

            GUI.DrawTexture(arrowRectFalse, FlowEditorResources.entryArrow);

            serializedObject.ApplyModifiedProperties();
        }
    }
}
