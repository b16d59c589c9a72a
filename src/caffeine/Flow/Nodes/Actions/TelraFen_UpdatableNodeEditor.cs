/*
 * Provides the graph and inspector editors shared by nodes driven by the event flow. The graph
 * editor draws a header of icon, centred title and info icon. It then draws the entry port on the
 * left and the exit port on the right, each with an arrow texture. The node is sized from its
 * customWidth field. Subclass editors call OnBodyGUI first and draw their own fields beneath. The
 * inspector editor exposes customWidth and keeps it at least 208.
 */
using Caffeine.Flow.Scripts;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEditor;
using UnityEngine;
using XNode;
using XNodeEditor;
using Component = System.ComponentModel.Component;

namespace Caffeine.Flow.Nodes.Actions
{
    [CustomNodeEditor(typeof(TelraFen_UpdatableNode))]
    public class TelraFen_UpdatableNodeEditor : NodeEditor
    {
        private TelraFen_UpdatableNode _updatableNode;
        public TelraFen_UpdatableNode updatableNode
        {
            get
            {
                // This is a cached cast of target, and it is null when target isn't an updatable
                // node.
                if (_updatableNode == null) _updatableNode = target as TelraFen_UpdatableNode;
                return _updatableNode;
            }
        }

        protected virtual void OnIconGUI()
        {
            // Both icon slots draw an empty icon here and are virtual, so subclass editors can
            // replace either one.
            TelraFen_NodeEditorUtility.DrawIcon(GUIContent.none);
        }

        protected virtual void OnTitleGUI()
        {
            // The title is the node asset's name, so renaming the node changes its header.
            GUILayout.Label(target.name, NodeEditorResources.styles.nodeHeader, GUILayout.Height(30));
        }

        protected virtual void OnInfoGUI()
        {
            TelraFen_NodeEditorUtility.DrawIcon(GUIContent.none);
        }

        public override void OnHeaderGUI()
        { 
            GUILayout.BeginHorizontal();
            OnIconGUI();
            // Flexible space on both sides centres the title between the two icons.
            GUILayout.FlexibleSpace();
            OnTitleGUI();
            GUILayout.FlexibleSpace();
            OnInfoGUI();
            GUILayout.EndHorizontal();
        }

        public override void OnBodyGUI()
        {
            serializedObject.Update();
            
            //Draw Ports
            NodePort inputPort = (target as TelraFen_UpdatableNode).GetInputPort("entry");
            NodePort outputPort = (target as TelraFen_UpdatableNode).GetOutputPort("exit");
            NodeEditorGUILayout.PortField(new Vector2(0,36), inputPort);
            // The rect of the entry port row gives the width used to place the exit port at the
            // right.
            Rect lastRect = GUILayoutUtility.GetLastRect();
            var r1 = new Rect(14, 34, 20, 20);
            GUI.DrawTexture(r1, FlowEditorResources.entryArrow);
            
            // Example: with the row at x 0, width 180 and right padding 8, the exit port lands at
            // x 188 and its arrow at x 184.
            lastRect.width += NodeEditorWindow.current.graphEditor.GetPortStyle(outputPort).padding.right;
            Vector2 position = lastRect.position + new Vector2(lastRect.width, 32);
            var r = new Rect(lastRect.width - 4, 34, 20, 20);
            GUI.DrawTexture(r, FlowEditorResources.entryArrow);
            NodeEditorGUILayout.PortField(position, outputPort);
            
            // The arrows are drawn with GUI.DrawTexture and take no layout space, so this gap
            // keeps subclass fields below the port row.
            EditorGUILayout.Space(20);
            
            serializedObject.ApplyModifiedProperties();
        }

        public override int GetWidth()
        {
            // The width comes from the node, so each node can be widened in the inspector.
            return updatableNode.customWidth;
        }
    }

    /// <summary>
    /// The true flag applies this inspector to every subclass of the updatable node as well.
    /// </summary>
    [CustomEditor(typeof(TelraFen_UpdatableNode), true)]
    public class GlobalUpdatableNodeEditor : UnityEditor.Editor
    {
        private TelraFen_UpdatableNode _updatableNode;
        private TelraFen_UpdatableNode updatableNode
        {
            get
            {
                if (_updatableNode == null) _updatableNode = target as TelraFen_UpdatableNode;
                return _updatableNode;
            }
        }

        public override void OnInspectorGUI()
        {
            serializedObject.Update();
            EditorGUILayout.PropertyField(serializedObject.FindProperty("customWidth"));
            // Widths under 208, the default, are raised on the node object, so 150 becomes 208.
            updatableNode.customWidth = Mathf.Max(208, updatableNode.customWidth);
            serializedObject.ApplyModifiedProperties();
        }
    }
}
