/*
 * Binds a node to one variable of a scene graph and lets the flow read or overwrite it.
 * InitializeGraphVariableNode resolves graphVariable from the scene graph by graphVariableID.
 * After that, GetDelegate hands out a cached Func that unboxes the variable's current value, and
 * Main overwrites that value from the input port that matches the variable's Type. Ten value kinds
 * are handled, each with its own input port, output port, cached delegate and getter, and each
 * case uses only the members for the variable's Type. GetDelegate, the getters and Main all
 * dereference graphVariable, so initialization must find a match before any of them runs.
 */
using System;
using System.Linq;
using Caffeine.Flow.Nodes.Actions;
using Caffeine.Flow.Graphs.SceneGraphs;
using Caffeine.Flow.Serialization;

using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Variables
{
    [CreateNodeMenuAttribute("")]
    public class TelraFen_GraphVariableNode : TelraFen_Variable
    {
        /// <summary>
        /// Persisted key for the variable. InitializeGraphVariableNode matches it against each
        /// entry's idString, so a change only takes effect at the next initialization.
        /// </summary>
        public string graphVariableID;

        /// <summary>
        /// SerializeReference stores this as a serialized reference rather than inline data. After
        /// initialization it points at the instance in the scene graph's list, so the values Main
        /// writes land on that same variable object.
        /// </summary>
        [SerializeReference]
        public TelraFen_GraphVariable graphVariable;

        /// <summary>
        /// Each of the ten input ports carries the new value for one Type.
        /// ShowBackingValue.Unconnected shows the inline field only while nothing is plugged in.
        /// Override lets a new connection replace the old one, so a port has at most one source.
        /// Strict only accepts outputs of exactly the same type.
        /// </summary>
        [Input(backingValue = ShowBackingValue.Unconnected, dynamicPortList = false, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public bool inputGraphVariableBoolValue;

        [Input(backingValue = ShowBackingValue.Unconnected, dynamicPortList = false, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public float inputGraphVariableFloatValue;

        [Input(backingValue = ShowBackingValue.Unconnected, dynamicPortList = false, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public string inputGraphVariableStringValue;

        [Input(backingValue = ShowBackingValue.Unconnected, dynamicPortList = false, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public int inputGraphVariableIntValue;

        [Input(backingValue = ShowBackingValue.Unconnected, dynamicPortList = false, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public Vector2 inputGraphVariableVector2Value;

        [Input(backingValue = ShowBackingValue.Unconnected, dynamicPortList = false, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public Vector3 inputGraphVariableVector3Value;

        [Input(backingValue = ShowBackingValue.Unconnected, dynamicPortList = false, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public Vector4 inputGraphVariableVector4Value;

        [Input(backingValue = ShowBackingValue.Unconnected, dynamicPortList = false, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public Quaternion inputGraphVariableQuatValue;

        [Input(backingValue = ShowBackingValue.Unconnected, dynamicPortList = false, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public Color inputGraphVariableColorValue;

        [Input(backingValue = ShowBackingValue.Unconnected, dynamicPortList = false, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public long inputGraphVariableLongValue;

        /// <summary>
        /// One output port per Type. This class never writes these field values; readers get the
        /// value through GetDelegate instead.
        /// </summary>
        [Output] public bool boolGraphVariableValue;
        [Output] public float floatGraphVariableValue;
        [Output] public string stringGraphVariableValue;
        [Output] public int intGraphVariableValue;
        [Output] public Vector2 vector2GraphVariableValue;
        [Output] public Vector3 vector3GraphVariableValue;
        [Output] public Vector4 vector4GraphVariableValue;
        [Output] public Quaternion quatGraphVariableValue;
        [Output] public Color colorGraphVariableValue;
        [Output] public long longGraphVariableValue;

        /// <summary>
        /// Must run before GetDelegate, the getters or Main, since all of them dereference
        /// graphVariable.
        /// </summary>
        public void InitializeGraphVariableNode(TelraFen_SceneGraph sceneGraph)
        {
            // SingleOrDefault yields null when no entry has the id, and the editor then removes
            // the node. It throws InvalidOperationException when two entries share the id.
            graphVariable = sceneGraph.graphVariables.SingleOrDefault(n => n.idString == graphVariableID);
        }

        /// <summary>
        /// fieldName is ignored, because the delegate depends only on the variable's Type, so every
        /// output port gets the same one. For a Float variable, asking for intGraphVariableValue
        /// still returns the Func&lt;float&gt; bound to Float().
        /// </summary>
        public override Delegate GetDelegate(string fieldName)
        {
            switch (graphVariable.Type)
            {
                case SerializedType.Bool:
                    // Here Bool names this class's method, converted to Func<bool>. The ??=
                    // creates it on the first request for this Type and returns that same instance
                    // afterwards, and the other cases follow the same pattern.
                    boolGraphVariableOutput ??= Bool;
                    return boolGraphVariableOutput;

                case SerializedType.String:
                    stringGraphVariableOutput ??= String;
                    return stringGraphVariableOutput;

                case SerializedType.Int:
                    intGraphVariableOutput ??= Int;
                    return intGraphVariableOutput;

                case SerializedType.Float:
                    floatGraphVariableOutput ??= Float;
                    return floatGraphVariableOutput;

                case SerializedType.Vector2:
                    vector2GraphVariableOutput ??= Vector2;
                    return vector2GraphVariableOutput;

                case SerializedType.Vector3:
                    vector3GraphVariableOutput ??= Vector3;
                    return vector3GraphVariableOutput;

                case SerializedType.Vector4:
                    vector4GraphVariableOutput ??= Vector4;
                    return vector4GraphVariableOutput;

                case SerializedType.Quaternion:
                    quatGraphVariableOutput ??= Quaternion;
                    return quatGraphVariableOutput;

                case SerializedType.Color:
                    colorGraphVariableOutput ??= Color;
                    return colorGraphVariableOutput;

                case SerializedType.Long:
                    longGraphVariableOutput ??= Long;
                    return longGraphVariableOutput;

                // A Type outside the ten cases gets a new, uncached delegate on each call, and it
                // always returns null.
                default: return new Func<object>(() => null);
            }
        }

        /// <summary>
        /// Delegate cache with one slot per Type, filled lazily by GetDelegate and kept for the
        /// node's lifetime.
        /// </summary>
        private Func<bool> boolGraphVariableOutput;
        private Func<float> floatGraphVariableOutput;
        private Func<int> intGraphVariableOutput;
        private Func<string> stringGraphVariableOutput;
        private Func<Vector2> vector2GraphVariableOutput;
        private Func<Vector3> vector3GraphVariableOutput;
        private Func<Quaternion> quatGraphVariableOutput;
        private Func<Vector4> vector4GraphVariableOutput;
        private Func<Color> colorGraphVariableOutput;
        private Func<long> longGraphVariableOutput;

        /// <summary>
        /// Each getter unboxes the stored object, which only succeeds for exactly the named type. A
        /// boxed int read through Long() throws InvalidCastException, and a null Value makes every
        /// getter except String() throw NullReferenceException. Main stores boxed values of exactly
        /// these types, so a write followed by a read of the same Type round-trips.
        /// </summary>
        public override bool Bool() { return (bool)graphVariable.value.Value; }
        public override float Float() { return (float)graphVariable.value.Value; }
        public override string String() { return (string)graphVariable.value.Value; }
        public override int Int() { return (int)graphVariable.value.Value; }
        public override Vector2 Vector2() { return (Vector2)graphVariable.value.Value; }
        public override Vector3 Vector3() { return (Vector3)graphVariable.value.Value; }
        public override Quaternion Quaternion() { return (Quaternion)graphVariable.value.Value; }
        public override Vector4 Vector4() { return (Vector4)graphVariable.value.Value; }
        public override Color Color() { return (Color)graphVariable.value.Value; }
        public override long Long() { return (long)graphVariable.value.Value; }

        public override object GetConnectedValue()
        {
            return GetInputValue<object>("input");
        }

        /// <summary>
        /// Overwrites the variable with the new value for its Type: the connected input when the
        /// port is wired, otherwise the inline field. For a Float variable whose unconnected port
        /// holds 2.5, Value becomes a boxed 2.5f. A Type outside the ten cases leaves Value
        /// unchanged.
        /// </summary>
        public override void Main()
        {
            switch (graphVariable.Type)
            {
                case SerializedType.Bool:
                    // The IsConnected check matters because GetInputValue on an unconnected port
                    // returns the fallback default(T). Without the check this would store false or
                    // 0 instead of the value typed into the node.
                    graphVariable.value.Value = GetInputPort("inputGraphVariableBoolValue").IsConnected ? GetInputValue<bool>("inputGraphVariableBoolValue") : inputGraphVariableBoolValue;
                    break;

                case SerializedType.String:
                    graphVariable.value.Value = GetInputPort("inputGraphVariableStringValue").IsConnected ? GetInputValue<string>("inputGraphVariableStringValue") : inputGraphVariableStringValue;
                    break;

                case SerializedType.Int:
                    graphVariable.value.Value = GetInputPort("inputGraphVariableIntValue").IsConnected ? GetInputValue<int>("inputGraphVariableIntValue") : inputGraphVariableIntValue;
                    break;

                case SerializedType.Float:
                    graphVariable.value.Value = GetInputPort("inputGraphVariableFloatValue").IsConnected ? GetInputValue<float>("inputGraphVariableFloatValue") : inputGraphVariableFloatValue;
                    break;

                case SerializedType.Vector2:
                    graphVariable.value.Value = GetInputPort("inputGraphVariableVector2Value").IsConnected ? GetInputValue<Vector2>("inputGraphVariableVector2Value") : inputGraphVariableVector2Value;
                    break;

                case SerializedType.Vector3:
                    graphVariable.value.Value = GetInputPort("inputGraphVariableVector3Value").IsConnected ? GetInputValue<Vector3>("inputGraphVariableVector3Value") : inputGraphVariableVector3Value;
                    break;

                case SerializedType.Vector4:
                    graphVariable.value.Value = GetInputPort("inputGraphVariableVector4Value").IsConnected ? GetInputValue<Vector4>("inputGraphVariableVector4Value") : inputGraphVariableVector4Value;
                    break;

                case SerializedType.Quaternion:
                    graphVariable.value.Value = GetInputPort("inputGraphVariableQuatValue").IsConnected ? GetInputValue<Quaternion>("inputGraphVariableQuatValue") : inputGraphVariableQuatValue;
                    break;

                case SerializedType.Color:
                    graphVariable.value.Value = GetInputPort("inputGraphVariableColorValue").IsConnected ? GetInputValue<Color>("inputGraphVariableColorValue") : inputGraphVariableColorValue;
                    break;

                case SerializedType.Long:
                    graphVariable.value.Value = GetInputPort("inputGraphVariableLongValue").IsConnected ? GetInputValue<long>("inputGraphVariableLongValue") : inputGraphVariableLongValue;
                    break;
            }
        }
    }
}
