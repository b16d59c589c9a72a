// Stand-in for the xNode fork's NodeEditor and NodeGraphEditor (namespace XNodeEditor): the per-node and per-graph
// drawing classes the package derives from, with the plain default drawing and the graph editor's CreateNode.
using System;
using System.Reflection;
using Sirenix.OdinInspector.Editor;
using UnityEditor;
using UnityEngine;
using XNode;
using XNodeEditor.Internal;

namespace XNodeEditor
{
    public class NodeEditor : NodeEditorBase<NodeEditor, NodeEditor.CustomNodeEditorAttribute, Node>
    {
        private PropertyTree _objectTree;

        /// <summary>Odin's property tree over the node, for editors that draw its members with Odin.</summary>
        public PropertyTree objectTree => _objectTree ??= PropertyTree.Create(target);

        public virtual void OnHeaderGUI()
        {
            GUILayout.Label(target.name, NodeEditorResources.styles.nodeHeader, GUILayout.Height(30));
        }

        /// <summary>Draws every serialized field the node's own classes declare.</summary>
        public virtual void OnBodyGUI()
        {
            serializedObject.Update();
            for (Type type = target.GetType(); type != typeof(Node); type = type.BaseType)
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (field.IsPublic || field.GetCustomAttribute<SerializeField>() != null)
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty(field.Name));
            serializedObject.ApplyModifiedProperties();
        }

        public virtual int GetWidth() => 208;

        public virtual GUIStyle GetBodyStyle() => NodeEditorResources.styles.nodeBody;

        [AttributeUsage(AttributeTargets.Class)]
        public class CustomNodeEditorAttribute : Attribute, INodeEditorAttribute
        {
            private readonly Type inspectedType;

            public CustomNodeEditorAttribute(Type inspectedType)
            {
                this.inspectedType = inspectedType;
            }

            public Type GetInspectedType() => inspectedType;
        }
    }

    public class NodeGraphEditor : NodeEditorBase<NodeGraphEditor, NodeGraphEditor.CustomNodeGraphEditorAttribute, NodeGraph>
    {
        public virtual void OnOpen() { }

        public virtual void OnGUI() { }

        public virtual NodeEditorPreferences.Settings GetDefaultPreferences() => new NodeEditorPreferences.Settings();

        public virtual void OnDropObjects(UnityEngine.Object[] objects) { }

        public virtual GUIStyle GetPortStyle(NodePort port)
        {
            return port.direction == NodePort.IO.Input ? NodeEditorResources.styles.inputPort : NodeEditorResources.styles.outputPort;
        }

        /// <summary>Takes the node out of the graph and destroys it, as deleting it in the window does.</summary>
        public virtual void RemoveNode(Node node)
        {
            target.RemoveNode(node);
            DestroyImmediate(node, true);
        }

        /// <summary>Creates a node of the type at the grid position and adds it to the graph.</summary>
        public virtual Node CreateNode(Type type, Vector2 position)
        {
            Node.graphHotfix = target;
            Node node = (Node)ScriptableObject.CreateInstance(type);
            node.position = position;
            node.name = type.Name;
            target.nodes.Add(node);
            return node;
        }

        [AttributeUsage(AttributeTargets.Class)]
        public class CustomNodeGraphEditorAttribute : Attribute, INodeEditorAttribute
        {
            private readonly Type inspectedType;
            /// <summary>The key the editor's preferences are kept under.</summary>
            public string editorPrefsKey;

            public CustomNodeGraphEditorAttribute(Type inspectedType, string editorPrefsKey = "xNode.Settings")
            {
                this.inspectedType = inspectedType;
                this.editorPrefsKey = editorPrefsKey;
            }

            public Type GetInspectedType() => inspectedType;
        }
    }
}
