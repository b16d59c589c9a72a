// Stand-in for the xNode fork's Node (namespace XNode): a ScriptableObject whose [Input]/[Output] fields become ports
// named after the fields. Values travel by the fork's path: GetInputValue asks the connected node for
// GetDelegate(outputFieldName) and invokes it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace XNode
{
    public abstract class Node : ScriptableObject
    {
        public enum ShowBackingValue { Never, Unconnected, Always }
        public enum ConnectionType { Multiple, Override }
        public enum TypeConstraint { None, Inherited, Strict }

        /// <summary>The graph a node instantiated next joins; read and cleared by that node's OnEnable.</summary>
        public static NodeGraph graphHotfix;

        public NodeGraph graph;
        public Vector2 position;
        public bool hidden;
        [SerializeField] private List<NodePort> ports = new List<NodePort>();

        public IEnumerable<NodePort> Ports => ports;

        /// <summary>Sets up the ports from the fields and then runs Init, as Unity does on creation, load and Instantiate.</summary>
        protected void OnEnable()
        {
            if (graphHotfix != null) graph = graphHotfix;
            graphHotfix = null;
            UpdatePorts();
            Init();
        }

        protected virtual void Init() { }

        /// <summary>The fork's value path: returns a parameterless delegate producing the value of the named output.</summary>
        public virtual Delegate GetDelegate(string fieldName) => null;

        public virtual void OnCreateConnection(NodePort from, NodePort to) { }

        public virtual void OnRemoveConnection(NodePort port) { }

        public NodePort GetPort(string fieldName) => ports.Find(p => p.fieldName == fieldName);

        public NodePort GetInputPort(string fieldName)
        {
            NodePort port = GetPort(fieldName);
            return port != null && port.direction == NodePort.IO.Input ? port : null;
        }

        public NodePort GetOutputPort(string fieldName)
        {
            NodePort port = GetPort(fieldName);
            return port != null && port.direction == NodePort.IO.Output ? port : null;
        }

        /// <summary>The value delivered through the named input's connection, or fallback when it is not connected.</summary>
        public T GetInputValue<T>(string fieldName, T fallback = default)
        {
            NodePort port = GetPort(fieldName);
            return port != null && port.TryGetInputValue(out T value) ? value : fallback;
        }

        public void ClearConnections()
        {
            foreach (NodePort port in ports.ToArray()) port.ClearConnections();
        }

        /// <summary>
        /// One port per [Input]/[Output] field; a field with dynamicPortList gets one port per list element, named
        /// "field index". Ports added by the editor's dynamic list are kept. Copied ports (after Instantiate) are
        /// taken over by this node with their connections.
        /// </summary>
        private void UpdatePorts()
        {
            List<NodePort> old = ports ?? new List<NodePort>();
            ports = new List<NodePort>();
            foreach (PortField field in PortFields(GetType()))
            {
                if (!field.dynamicPortList)
                {
                    AddPort(field.name, field.type, field, old);
                    continue;
                }
                int count = (field.info.GetValue(this) as IList)?.Count ?? 0;
                for (int i = 0; i < count; i++) AddPort(field.name + " " + i, field.type, field, old);
            }
            foreach (NodePort port in old)
            {
                if (GetPort(port.fieldName) != null || IsStaticPort(port.fieldName)) continue;
                port.node = this;
                ports.Add(port);
            }
        }

        private void AddPort(string name, Type type, PortField field, List<NodePort> old)
        {
            NodePort port = old.Find(p => p.fieldName == name) ?? new NodePort(name, type, field.io, field.connectionType, this);
            port.node = this;
            ports.Add(port);
        }

        private bool IsStaticPort(string name)
        {
            foreach (PortField field in PortFields(GetType()))
                if (field.name == name || field.dynamicPortList && name.StartsWith(field.name + " ", StringComparison.Ordinal)) return true;
            return false;
        }

        /// <summary>Adds a port the editor's dynamic list keeps for a list element.</summary>
        internal NodePort AddDynamicPort(string name, Type type, NodePort.IO io, ConnectionType connectionType)
        {
            NodePort port = new NodePort(name, type, io, connectionType, this);
            ports.Add(port);
            return port;
        }

        internal void RemovePort(NodePort port)
        {
            port.ClearConnections();
            ports.Remove(port);
        }

        private static readonly Dictionary<Type, List<PortField>> portFields = new Dictionary<Type, List<PortField>>();

        private static List<PortField> PortFields(Type type)
        {
            if (portFields.TryGetValue(type, out List<PortField> list)) return list;
            list = type.BaseType != null && typeof(Node).IsAssignableFrom(type.BaseType) ? new List<PortField>(PortFields(type.BaseType)) : new List<PortField>();
            foreach (FieldInfo info in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                InputAttribute input = info.GetCustomAttribute<InputAttribute>();
                OutputAttribute output = info.GetCustomAttribute<OutputAttribute>();
                if (input != null) list.Add(new PortField(info, NodePort.IO.Input, input.connectionType, input.dynamicPortList));
                else if (output != null) list.Add(new PortField(info, NodePort.IO.Output, output.connectionType, output.dynamicPortList));
            }
            portFields[type] = list;
            return list;
        }

        private sealed class PortField
        {
            public readonly FieldInfo info;
            public readonly string name;
            public readonly Type type;
            public readonly NodePort.IO io;
            public readonly ConnectionType connectionType;
            public readonly bool dynamicPortList;

            public PortField(FieldInfo info, NodePort.IO io, ConnectionType connectionType, bool dynamicPortList)
            {
                this.info = info;
                name = info.Name;
                this.io = io;
                this.connectionType = connectionType;
                this.dynamicPortList = dynamicPortList;
                type = !dynamicPortList ? info.FieldType
                    : info.FieldType.IsArray ? info.FieldType.GetElementType()
                    : info.FieldType.IsGenericType ? info.FieldType.GetGenericArguments()[0] : info.FieldType;
            }
        }

        [AttributeUsage(AttributeTargets.Field)]
        public class InputAttribute : Attribute
        {
            public ShowBackingValue backingValue;
            public ConnectionType connectionType;
            public TypeConstraint typeConstraint;
            public bool dynamicPortList;

            public InputAttribute(ShowBackingValue backingValue = ShowBackingValue.Unconnected, ConnectionType connectionType = ConnectionType.Multiple,
                TypeConstraint typeConstraint = TypeConstraint.None, bool dynamicPortList = false)
            {
                this.backingValue = backingValue;
                this.connectionType = connectionType;
                this.dynamicPortList = dynamicPortList;
            }
        }

        [AttributeUsage(AttributeTargets.Field)]
        public class OutputAttribute : Attribute
        {
            public ShowBackingValue backingValue;
            public ConnectionType connectionType;
            public TypeConstraint typeConstraint;
            public bool dynamicPortList;

            public OutputAttribute(ShowBackingValue backingValue = ShowBackingValue.Never, ConnectionType connectionType = ConnectionType.Multiple,
                TypeConstraint typeConstraint = TypeConstraint.None, bool dynamicPortList = false)
            {
                this.backingValue = backingValue;
                this.connectionType = connectionType;
                this.dynamicPortList = dynamicPortList;
            }
        }

        /// <summary>The node's path in the graph editor's create menu; an empty path hides the node from it.</summary>
        [AttributeUsage(AttributeTargets.Class)]
        public class CreateNodeMenuAttribute : Attribute
        {
            public string menuName;

            public CreateNodeMenuAttribute(string menuName)
            {
                this.menuName = menuName;
            }
        }

        [AttributeUsage(AttributeTargets.Class)]
        public class NodeTintAttribute : Attribute
        {
            public Color color;

            public NodeTintAttribute(float r, float g, float b, float a)
            {
                color = new Color(r, g, b, a);
            }
        }
    }

    /// <summary>Marks an enum field of a node to be drawn as the node editor's enum popup.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class NodeEnumAttribute : Attribute { }
}
