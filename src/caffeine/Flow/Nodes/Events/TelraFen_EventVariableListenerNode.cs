/*
 * Listens on a typed variable event asset and exposes the asset's current value to the graph.
 * InitializeEventConnectedNodes caches the enabled and entry connections and registers the node
 * with the asset. InitEvent runs that setup lazily, rechecks the enabled input and fires the next
 * node. Output ports read the value through GetDelegate, which picks a typed getter by the asset's
 * Type, and OnDestroy removes the registration.
 */
using System;
using Caffeine.Flow.Nodes.Actions;
using Caffeine.ScriptableObjects;
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Events
{
    [CreateNodeMenu("Flow/Events/Flow Event Variable Listener")]
    public class TelraFen_EventVariableListenerNode : TelraFen_EventNode
    {
        /// <summary>
        /// Must be assigned before GetDelegate is called, because its Type is read there without a
        /// null check; the setup and destroy paths skip it when it is null.
        /// </summary>
        public NodeEventVariableSO flowVariableEvent;

        /// <summary>
        /// Only the output that matches the asset's Type gives a meaningful value. These fields are
        /// never written in this class and serve as port declarations.
        /// </summary>
        [Output] public bool boolVariableValue;
        [Output] public float floatVariableValue;
        [Output] public string stringVariableValue;
        [Output] public int intVariableValue;
        [Output] public Vector2 vector2VariableValue;
        [Output] public Vector3 vector3VariableValue;
        [Output] public Vector4 vector4VariableValue;
        [Output] public Quaternion quatVariableValue;
        [Output] public Color colorVariableValue;
        [Output] public long longVariableValue;

        /// <summary>
        /// These delegates are created on first request, so repeated GetDelegate calls return the
        /// same instance.
        /// </summary>
        private Func<bool> boolVariableOutput;
        private Func<float> floatVariableOutput;
        private Func<int> intVariableOutput;
        private Func<string> stringVariableOutput;
        private Func<Vector2> vector2VariableOutput;
        private Func<Vector3> vector3VariableOutput;
        private Func<Quaternion> quatVariableOutput;
        private Func<Vector4> vector4VariableOutput;
        private Func<Color> colorVariableOutput;
        private Func<long> longVariableOutput;

        /// <summary>
        /// fieldName is ignored, so every output port gets the getter for the asset's Type; wiring
        /// the Float port while Type is Int still yields an int getter. Unlisted types get a new
        /// delegate on each call, and it returns null.
        /// </summary>
        public override Delegate GetDelegate(string fieldName)
        {
            switch (flowVariableEvent.Type)
            {
                case Serialization.SerializedType.Bool:
                    boolVariableOutput ??= Bool;
                    return boolVariableOutput;
                case Serialization.SerializedType.String:
                    stringVariableOutput ??= String;
                    return stringVariableOutput;
                case Serialization.SerializedType.Int:
                    intVariableOutput ??= Int;
                    return intVariableOutput;
                case Serialization.SerializedType.Float:
                    floatVariableOutput ??= Float;
                    return floatVariableOutput;
                case Serialization.SerializedType.Vector2:
                    vector2VariableOutput ??= Vector2;
                    return vector2VariableOutput;
                case Serialization.SerializedType.Vector3:
                    vector3VariableOutput ??= Vector3;
                    return vector3VariableOutput;
                case Serialization.SerializedType.Vector4:
                    vector4VariableOutput ??= Vector4;
                    return vector4VariableOutput;
                case Serialization.SerializedType.Quaternion:
                    quatVariableOutput ??= Quaternion;
                    return quatVariableOutput;
                case Serialization.SerializedType.Color:
                    colorVariableOutput ??= Color;
                    return colorVariableOutput;
                case Serialization.SerializedType.Long:
                    longVariableOutput ??= Long;
                    return longVariableOutput;
                default:
                    return new Func<object>(() => null);
            }
        }

        /// <summary>
        /// Each getter unboxes the asset's stored object, so the stored value must have exactly
        /// that type; a boxed int read through Long throws InvalidCastException.
        /// </summary>
        public bool Bool() => (bool)flowVariableEvent.value.Value;
        public float Float() => (float)flowVariableEvent.value.Value;
        public string String() => (string)flowVariableEvent.value.Value;
        public int Int() => (int)flowVariableEvent.value.Value;
        public Vector2 Vector2() => (Vector2)flowVariableEvent.value.Value;
        public Vector3 Vector3() => (Vector3)flowVariableEvent.value.Value;
        public Quaternion Quaternion() => (Quaternion)flowVariableEvent.value.Value;
        public Vector4 Vector4() => (Vector4)flowVariableEvent.value.Value;
        public Color Color() => (Color)flowVariableEvent.value.Value;
        public long Long() => (long)flowVariableEvent.value.Value;

        public override void InitializeEventConnectedNodes()
        {
            // Enabled Connection
            NodePort enabledPort = GetInputPort("enabled");
            // With nothing wired to enabled, the event is always allowed. When enabled is wired,
            // _allowEvent becomes true only if the input reads true; a false reading leaves it as
            // it was until InitEvent reads it again.
            _enabledNode = enabledPort.Connection == null ? null : enabledPort.Connection.node;
            if (_enabledNode == null) _allowEvent = true;
            else if (GetInputValue<bool>("enabled")) _allowEvent = GetInputValue<bool>("enabled");

            // Output Connections
            NodePort entryPort = GetOutputPort("entry");
            // The cast assumes whatever is wired to "entry" derives from TelraFen_UpdatableNode.
            _nextNode = entryPort.node == null || entryPort.Connection == null
                ? null
                : (TelraFen_UpdatableNode)entryPort.Connection.node;

            // Starts the asset variable event listener
            if (flowVariableEvent != null) flowVariableEvent.RegisterListener(this);
            // Set last, so InitEvent does not repeat the setup or register the listener a second
            // time.
            initialized = true;
        }

        public override void InitEvent()
        {
            if (!initialized) InitializeEventConnectedNodes();

            // The enabled input is read again on every event, so a wired value that changes at
            // runtime takes effect without reinitializing.
            if (_enabledNode != null) _allowEvent = GetInputValue<bool>("enabled");
            
            //Run the Next Node
            if (_allowEvent && _nextNode != null)
            {
                _nextNode.Event();
            }

        }
        /// <summary>
        /// Undoes the RegisterListener call made in InitializeEventConnectedNodes, when the asset
        /// is set.
        /// </summary>
        public void OnDestroy()
        {
            if (flowVariableEvent != null) flowVariableEvent.UnregisterListener(this);
        }
    }
}
