/*
 * Binds a flow node to one of a scene graph's variables by ID, so the graph can read that variable
 * and write it. InitializeGraphVariableNode looks the variable up, and serialization can also fill
 * it in. The getters, GetDelegate, Main and NetUpdateVariable all dereference graphVariable.
 * Readers get a typed getter through GetDelegate. Main sets the variable from a connected input or
 * a backing field, then raises onNetVariableChange. NetUpdateVariable stores a value passed in
 * from outside and then calls Next. In every method, the variable's Type picks the typed field or
 * cast.
 */
using System;
using System.Linq;

using Caffeine.Flow.Graphs;
using Caffeine.Flow.Graphs.SceneGraphs;
using Caffeine.Flow.Nodes.Variables;
using Caffeine.Flow.Serialization;

using UnityEngine;

using XNode;

namespace Caffeine.Flow.Nodes.Networking
{
    [Node.CreateNodeMenu("")]
    public class TelraFen_GraphNetVariableNode : TelraFen_NetVariable
    {
        /// <summary>
        /// Key that binding matches against each scene graph variable's idString.
        /// </summary>
        public string graphVariableID;
        /// <summary>
        /// InitializeGraphVariableNode points this at the scene graph's own variable instance, so
        /// writes through value.Value change that shared variable.
        /// </summary>
        [SerializeReference] public TelraFen_GraphVariable graphVariable;

        /// <summary>
        /// One input per supported type; Main reads only the one that matches the variable's Type.
        /// Each shows its backing value while unconnected and accepts only a connection of exactly
        /// the field's type. A new connection replaces the old one.
        /// </summary>
        [Node.Input(Node.ShowBackingValue.Unconnected, backingValue = Node.ShowBackingValue.Unconnected, typeConstraint = Node.TypeConstraint.Strict, connectionType = Node.ConnectionType.Override)]
        public bool inputGraphVariableBoolValue;
        [Node.Input(Node.ShowBackingValue.Unconnected, backingValue = Node.ShowBackingValue.Unconnected, typeConstraint = Node.TypeConstraint.Strict, connectionType = Node.ConnectionType.Override)]
        public float inputGraphVariableFloatValue;
        [Node.Input(Node.ShowBackingValue.Unconnected, backingValue = Node.ShowBackingValue.Unconnected, typeConstraint = Node.TypeConstraint.Strict, connectionType = Node.ConnectionType.Override)]
        public string inputGraphVariableStringValue;
        [Node.Input(Node.ShowBackingValue.Unconnected, backingValue = Node.ShowBackingValue.Unconnected, typeConstraint = Node.TypeConstraint.Strict, connectionType = Node.ConnectionType.Override)]
        public int inputGraphVariableIntValue;
        [Node.Input(Node.ShowBackingValue.Unconnected, backingValue = Node.ShowBackingValue.Unconnected, typeConstraint = Node.TypeConstraint.Strict, connectionType = Node.ConnectionType.Override)]
        public Vector2 inputGraphVariableVector2Value;
        [Node.Input(Node.ShowBackingValue.Unconnected, backingValue = Node.ShowBackingValue.Unconnected, typeConstraint = Node.TypeConstraint.Strict, connectionType = Node.ConnectionType.Override)]
        public Vector3 inputGraphVariableVector3Value;
        [Node.Input(Node.ShowBackingValue.Unconnected, backingValue = Node.ShowBackingValue.Unconnected, typeConstraint = Node.TypeConstraint.Strict, connectionType = Node.ConnectionType.Override)]
        public Vector4 inputGraphVariableVector4Value;
        [Node.Input(Node.ShowBackingValue.Unconnected, backingValue = Node.ShowBackingValue.Unconnected, typeConstraint = Node.TypeConstraint.Strict, connectionType = Node.ConnectionType.Override)]
        public Quaternion inputGraphVariableQuatValue;
        [Node.Input(Node.ShowBackingValue.Unconnected, backingValue = Node.ShowBackingValue.Unconnected, typeConstraint = Node.TypeConstraint.Strict, connectionType = Node.ConnectionType.Override)]
        public Color inputGraphVariableColorValue;
        [Node.Input(Node.ShowBackingValue.Unconnected, backingValue = Node.ShowBackingValue.Unconnected, typeConstraint = Node.TypeConstraint.Strict, connectionType = Node.ConnectionType.Override)]
        public long inputGraphVariableLongValue;

        /// <summary>
        /// One output port per type; GetDelegate serves whichever port is asked for with the getter
        /// for the variable's Type.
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
        /// Getter delegates, each created on the first GetDelegate call for its type and reused
        /// after that.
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

        public void InitializeGraphVariableNode(TelraFen_SceneGraph sceneGraph)
        {
            // SingleOrDefault leaves graphVariable null when no variable has this ID, and throws
            // InvalidOperationException when two or more share it.
            graphVariable = sceneGraph.graphVariables.SingleOrDefault(n => n.idString == this.graphVariableID);
        }

        /// <summary>
        /// The delegate returned depends only on graphVariable.Type. ??= builds each Func from its
        /// method group once and returns the cached instance on later calls. The default case
        /// instead builds a new Func that returns null on every call.
        /// </summary>
        public override Delegate GetDelegate(string fieldName)
        {
            switch (graphVariable.Type)
            {
                case SerializedType.Bool:
                    return boolGraphVariableOutput ??= Bool;
                case SerializedType.String:
                    return stringGraphVariableOutput ??= String;
                case SerializedType.Int:
                    return intGraphVariableOutput ??= Int;
                case SerializedType.Float:
                    return floatGraphVariableOutput ??= Float;
                case SerializedType.Vector2:
                    return vector2GraphVariableOutput ??= Vector2;
                case SerializedType.Vector3:
                    return vector3GraphVariableOutput ??= Vector3;
                case SerializedType.Vector4:
                    return vector4GraphVariableOutput ??= Vector4;
                case SerializedType.Quaternion:
                    return quatGraphVariableOutput ??= Quaternion;
                case SerializedType.Color:
                    return colorGraphVariableOutput ??= Color;
                case SerializedType.Long:
                    return longGraphVariableOutput ??= Long;
                default:
                    return new Func<object>(() => null);
            }
        }

        /// <summary>
        /// Each getter unboxes the stored object with a cast, so it throws InvalidCastException
        /// when the stored value is not exactly this type. For example, reading Float while an int
        /// is stored throws.
        /// </summary>
        public override bool Bool()
        {
            return (bool)graphVariable.value.Value;
        }

        public override float Float()
        {
            return (float)graphVariable.value.Value;
        }

        public override string String()
        {
            return (string)graphVariable.value.Value;
        }

        public override int Int()
        {
            return (int)graphVariable.value.Value;
        }

        public override Vector2 Vector2()
        {
            return (Vector2)graphVariable.value.Value;
        }

        public override Vector3 Vector3()
        {
            return (Vector3)graphVariable.value.Value;
        }

        public override Quaternion Quaternion() {
            return (Quaternion) graphVariable.value.Value;
        }

        public override Vector4 Vector4()
        {
            return (Vector4)graphVariable.value.Value;
        }

        public override Color Color() {
            return (Color) graphVariable.value.Value;
        }

        public override long Long()
        { 
            return (long)graphVariable.value.Value; 
        }
        /// <summary>
        /// Reads the port named "input" and falls back to null when it is not connected.
        /// </summary>
        public override object GetConnectedValue()
        {
            return GetInputValue("input", (object)default);
        }

        /// <summary>
        /// For the variable's Type, a connected input wins over the node's backing field. For
        /// example, with Type Int and the port unconnected, inputGraphVariableIntValue is stored as
        /// it is.
        /// </summary>
        public override void Main()
        {
            switch (graphVariable.Type)
            {
                case SerializedType.Bool:
                    // The connection is checked first because an unconnected GetInputValue returns
                    // the type's default, not the backing field shown in the editor.
                    graphVariable.value.Value = GetInputPort("inputGraphVariableBoolValue").IsConnected
                        ? GetInputValue<bool>("inputGraphVariableBoolValue")
                        : inputGraphVariableBoolValue;
                    break;
                case SerializedType.String:
                    graphVariable.value.Value = GetInputPort("inputGraphVariableStringValue").IsConnected
                        ? GetInputValue<string>("inputGraphVariableStringValue")
                        : inputGraphVariableStringValue;
                    break;
                case SerializedType.Int:
                    graphVariable.value.Value = GetInputPort("inputGraphVariableIntValue").IsConnected
                        ? GetInputValue<int>("inputGraphVariableIntValue")
                        : inputGraphVariableIntValue;
                    break;
                case SerializedType.Float:
                    graphVariable.value.Value = GetInputPort("inputGraphVariableFloatValue").IsConnected
                        ? GetInputValue<float>("inputGraphVariableFloatValue")
                        : inputGraphVariableFloatValue;
                    break;
                case SerializedType.Vector2:
                    graphVariable.value.Value = GetInputPort("inputGraphVariableVector2Value").IsConnected
                        ? GetInputValue<Vector2>("inputGraphVariableVector2Value")
                        : inputGraphVariableVector2Value;
                    break;
                case SerializedType.Vector3:
                    graphVariable.value.Value = GetInputPort("inputGraphVariableVector3Value").IsConnected
                        ? GetInputValue<Vector3>("inputGraphVariableVector3Value")
                        : inputGraphVariableVector3Value;
                    break;
                case SerializedType.Vector4:
                    graphVariable.value.Value = GetInputPort("inputGraphVariableVector4Value").IsConnected
                        ? GetInputValue<Vector4>("inputGraphVariableVector4Value")
                        : inputGraphVariableVector4Value;
                    break;
                case SerializedType.Quaternion:
                    graphVariable.value.Value = GetInputPort("inputGraphVariableQuatValue").IsConnected
                        ? GetInputValue<Quaternion>("inputGraphVariableQuatValue")
                        : inputGraphVariableQuatValue;
                    break;
                case SerializedType.Color:
                    graphVariable.value.Value = GetInputPort("inputGraphVariableColorValue").IsConnected
                        ? GetInputValue<Color>("inputGraphVariableColorValue")
                        : inputGraphVariableColorValue;
                    break;
                case SerializedType.Long:
                    graphVariable.value.Value = GetInputPort("inputGraphVariableLongValue").IsConnected
                        ? GetInputValue<long>("inputGraphVariableLongValue")
                        : inputGraphVariableLongValue;
                    break;
                // An unlisted Type returns before the event, so nothing is raised for it.
                default:
                    return;
            }

            // Raised after each successful write with this node's idString, the type and the new
            // value; ?. skips the call when no handler is attached.
            onNetVariableChange?.Invoke(idString, graphVariable.Type, graphVariable.value.Value);
        }

        /// <summary>
        /// The bound variable's Type chooses the cast, so sentValue must already hold exactly that
        /// type; a mismatch throws InvalidCastException before anything is stored. Unlike Main,
        /// this path does not raise onNetVariableChange.
        /// </summary>
        public override void NetUpdateVariable(SerializedType sentType, object sentValue)
        {
            switch(graphVariable.Type)
            {
                case SerializedType.Bool:
                    // The stored object is the value re-boxed as the cast type, so the typed
                    // getters can unbox it.
                    graphVariable.value.Value = (bool)sentValue;
                    break;
                case SerializedType.String:
                    graphVariable.value.Value = (string)sentValue;
                    break;
                case SerializedType.Int:
                    graphVariable.value.Value = (int)sentValue;
                    break;
                case SerializedType.Float:
                    graphVariable.value.Value = (float)sentValue;
                    break;
                case SerializedType.Vector2:
                    graphVariable.value.Value = (Vector2)sentValue;
                    break;
                case SerializedType.Vector3:
                    graphVariable.value.Value = (Vector3)sentValue;
                    break;
                case SerializedType.Vector4:
                    graphVariable.value.Value = (Vector4)sentValue;
                    break;
                case SerializedType.Quaternion:
                    graphVariable.value.Value = (Quaternion)sentValue;
                    break;
                case SerializedType.Color:
                    graphVariable.value.Value = (Color)sentValue;
                    break;
                case SerializedType.Long:
                    graphVariable.value.Value = (long)sentValue;
                    break;
                // An unknown Type returns early, so Next runs only after a value has been stored.
                default:
                    return;
            }

            Next();
        }
    }
}
