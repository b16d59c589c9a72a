// Stand-in for the xNode fork's NodePort (namespace XNode): one input or output of a node, its connections kept as
// (node, port name) pairs so they survive Instantiate, and the value pull through the connected node's GetDelegate.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

namespace XNode
{
    [Serializable]
    public class NodePort
    {
        public enum IO { Input, Output }

        [SerializeField] private string _fieldName;
        [SerializeField] private Node _node;
        [SerializeField] private string _typeQualifiedName;
        [SerializeField] private IO _direction;
        [SerializeField] private Node.ConnectionType _connectionType;
        [SerializeField] private List<PortConnection> connections = new List<PortConnection>();
        [NonSerialized] private Type valueType;

        public NodePort(string fieldName, Type type, IO direction, Node.ConnectionType connectionType, Node node)
        {
            _fieldName = fieldName;
            ValueType = type;
            _direction = direction;
            _connectionType = connectionType;
            _node = node;
        }

        internal string fieldName => _fieldName;
        internal IO direction => _direction;
        internal Node.ConnectionType connectionType => _connectionType;

        public Node node
        {
            get => _node;
            internal set => _node = value;
        }

        public Type ValueType
        {
            get => valueType ??= _typeQualifiedName == null ? null : Type.GetType(_typeQualifiedName, false);
            set
            {
                valueType = value;
                _typeQualifiedName = value?.AssemblyQualifiedName;
            }
        }

        /// <summary>The first connected port, or null.</summary>
        public NodePort Connection
        {
            get
            {
                foreach (PortConnection connection in connections)
                {
                    NodePort port = connection.Port;
                    if (port != null) return port;
                }
                return null;
            }
        }

        public bool IsConnected => Connection != null;

        /// <summary>Connects this port to another; a port whose connection type is Override drops its old connections first.</summary>
        public void Connect(NodePort port)
        {
            if (port == null || port == this || IsConnectedTo(port)) return;
            if (connectionType == Node.ConnectionType.Override) ClearConnections();
            if (port.connectionType == Node.ConnectionType.Override) port.ClearConnections();
            connections.Add(new PortConnection(port));
            port.connections.Add(new PortConnection(this));
            NodePort from = direction == IO.Output ? this : port;
            NodePort to = from == this ? port : this;
            node.OnCreateConnection(from, to);
            port.node.OnCreateConnection(from, to);
        }

        /// <summary>Points every connection to a node of oldNodes at the node with the same index in newNodes.</summary>
        public void Redirect(List<Node> oldNodes, List<Node> newNodes)
        {
            foreach (PortConnection connection in connections)
            {
                int index = oldNodes.IndexOf(connection.node);
                if (index >= 0) connection.node = newNodes[index];
            }
        }

        /// <summary>The value delivered through the connection (see TryGetInputValue), or null.</summary>
        public object GetInputValue() => TryGetInputValue(out object value) ? value : null;

        public T GetInputValue<T>() => TryGetInputValue(out T value) ? value : default;

        /// <summary>
        /// Asks the connected node for GetDelegate(connected port's name) and invokes it. A result of another type than
        /// T is converted where a cast, an implicit operator or IConvertible allows; otherwise there is no value.
        /// </summary>
        internal bool TryGetInputValue<T>(out T value)
        {
            value = default;
            NodePort other = Connection;
            Delegate getter = other?.node.GetDelegate(other.fieldName);
            if (getter == null) return false;
            if (getter is Func<T> typed)
            {
                value = typed();
                return true;
            }
            object result;
            try
            {
                result = getter.DynamicInvoke();
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
            return result == null || TryConvert(result, out value);
        }

        private static bool TryConvert<T>(object result, out T value)
        {
            value = default;
            if (result is T same)
            {
                value = same;
                return true;
            }
            Type target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            try
            {
                MethodInfo implicitOperator = FindImplicit(result.GetType(), target);
                if (implicitOperator != null) value = (T)implicitOperator.Invoke(null, new[] { result });
                else if (target.IsEnum && result is IConvertible) value = (T)Enum.ToObject(target, result);
                else if (result is IConvertible && typeof(IConvertible).IsAssignableFrom(target))
                    value = (T)Convert.ChangeType(result, target, CultureInfo.InvariantCulture);
                else return false;
                return true;
            }
            catch (Exception e) when (e is InvalidCastException || e is FormatException || e is OverflowException || e is ArgumentException)
            {
                return false;
            }
        }

        private static MethodInfo FindImplicit(Type from, Type to)
        {
            foreach (Type owner in new[] { from, to })
                foreach (MethodInfo method in owner.GetMethods(BindingFlags.Public | BindingFlags.Static))
                    if (method.Name == "op_Implicit" && method.ReturnType == to && method.GetParameters()[0].ParameterType.IsAssignableFrom(from))
                        return method;
            return null;
        }

        private bool IsConnectedTo(NodePort port) => connections.Exists(c => c.node == port.node && c.fieldName == port.fieldName);

        internal void ClearConnections()
        {
            foreach (PortConnection connection in connections.ToArray())
            {
                NodePort port = connection.Port;
                connections.Remove(connection);
                node.OnRemoveConnection(this);
                if (port == null) continue;
                port.connections.RemoveAll(c => c.node == node && c.fieldName == fieldName);
                port.node.OnRemoveConnection(port);
            }
        }

        [Serializable]
        private class PortConnection
        {
            public string fieldName;
            public Node node;

            public PortConnection(NodePort port)
            {
                fieldName = port.fieldName;
                node = port.node;
            }

            public NodePort Port => node != null ? node.GetPort(fieldName) : null;
        }
    }
}
