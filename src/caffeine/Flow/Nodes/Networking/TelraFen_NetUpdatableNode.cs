/*
 * Base for flow nodes whose run is reported over the network. Event initializes connections if
 * needed, runs Main, raises onNetUpdatableEvent with idString, then calls Next. idString is
 * assigned once in the editor as a GUID, and NewID can regenerate it. The editor draws an entry
 * port on the left and an exit port on the right, both marked with the network arrow texture.
 */
using Caffeine.Flow.Nodes.Actions;
using UnityEditor;
using UnityEngine;
using UnityEngine.Serialization;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Networking
{
    [CreateNodeMenu("")]
    public abstract class TelraFen_NetUpdatableNode : TelraFen_UpdatableNode
    {
        /// <summary>
        /// Passed to onNetUpdatableEvent listeners as the node's identifier.
        /// </summary>
        public string idString;

        public delegate void OnNetUpdatableEvent(string ID);
        /// <summary>
        /// Subscribers receive idString each time Event runs, after Main and before the flow moves
        /// on.
        /// </summary>
        public OnNetUpdatableEvent onNetUpdatableEvent;
        
        public abstract void InitNetNode();  // Abstract method for init

        // Override the Event method
        public override void Event()
        {
            // Call InitializeConnectedNodes if not already initialized
            if (!initialized) InitializeConnectedNodes();
        
            // Call the main implementation
            Main();
            // Raised after Main so its work is done before listeners are told, and before Next so
            // the notice goes out before downstream nodes run.
            onNetUpdatableEvent?.Invoke(idString);
        
            // Proceed to the next node
            Next();
        }
        
        public void Awake()
        {
            OnCreate();
        }

        public void OnCreate()
        {
            // Runs only in the editor and only on an empty ID, so a saved ID is not replaced.
            if (!Application.isPlaying && string.IsNullOrEmpty(idString))
            {
                idString = System.Guid.NewGuid().ToString();
            }
        }
        
        public void NewID()
        {
            idString = System.Guid.NewGuid().ToString();
        }
    }

    [CustomNodeEditor(typeof(TelraFen_NetUpdatableNode))]
    public class TelraFen_NetUpdatableNodeEditor : NodeEditor
    {
        public override void OnBodyGUI()
        {
            serializedObject.Update();
            
            NodePort entryPort = ((TelraFen_NetUpdatableNode) target).GetInputPort("entry");
            NodePort exitPort = ((TelraFen_NetUpdatableNode) target).GetOutputPort("exit");
            
            // The entry port sits at a fixed (0, 36) and its arrow at (14, 34). The last layout
            // rect afterwards is the entry field's row, which anchors the exit side.
            NodeEditorGUILayout.PortField(new Vector2(0,36),entryPort);
            
            Rect inputNodeRect = GUILayoutUtility.GetLastRect();
            Rect entryArrowRect = new Rect(14, 34, 20, 20);
            GUI.DrawTexture(entryArrowRect, FlowEditorResources.netEntryArrow);
            // Widened by the exit port's right padding so the exit port and arrow land past the
            // right edge. With a width of 200 and a padding of 10, the exit arrow sits at x 206.
            inputNodeRect.width += NodeEditorWindow.current.graphEditor.GetPortStyle(exitPort).padding.right;

            var rightOutputPosition = inputNodeRect.position + new Vector2(inputNodeRect.width, 32);
            
            // Draw the output arrow on the right top of the node
            Rect exitArrowRect = new Rect(inputNodeRect.width - 4, 34, 20, 20);
            GUI.DrawTexture(exitArrowRect, FlowEditorResources.netEntryArrow);
            NodeEditorGUILayout.PortField(rightOutputPosition, exitPort);
            
            // Adds 20 pixels of vertical space below the ports before the changes are applied.
            EditorGUILayout.Space(20);
            serializedObject.ApplyModifiedProperties();
        }
    }
}
