/*
 * Lets a flow graph read one member of a struct value such as a Vector3, Quaternion or Color
 * arriving on an input port, and publish it as an output of a chosen type. InputType picks which
 * input port feeds the struct, and Type picks which typed getter GetDelegate hands out. Each
 * getter passes the struct to serializedObjProperty.GetStructValue, casts the boxed result and
 * returns a default value on any failure. The editor class draws only the fields matching those
 * choices and, once the selected input is connected, opens PropertySelectionMenu with the
 * connected type so serializedObjProperty can be chosen.
 */
using Caffeine.Flow;
using Caffeine.Flow.Serialization;
using System;
using UnityEditor;
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [Node.CreateNodeMenu("Flow/Actions/Get Variable Property")]
    public class TelraFen_GetVariablePropertyNode : TelraFen_Node
    {
        /// <summary>
        /// Chooses which of the five input ports supplies the struct; values without a port, such
        /// as Bool or Int, make every getter return its default.
        /// </summary>
        [SerializeField, NodeEnum]
        public SerializedType InputType;
        /// <summary>
        /// Chooses the output kind: GetDelegate returns the getter for this type, and the editor
        /// shows only the matching output field.
        /// </summary>
        [SerializeField, NodeEnum]
        public SerializedType Type;
        /// <summary>
        /// Describes the selected member; it is handed to the editor's property menu together with
        /// its serialized property and queried by every getter.
        /// </summary>
        [SerializeField]
        public SerializedObjProperty serializedObjProperty;
        /// <summary>
        /// One port per supported struct kind; the getters read only the one matching InputType.
        /// </summary>
        [Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Never, connectionType = ConnectionType.Override)] public Vector3 inputVector3Value;
        [Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Never, connectionType = ConnectionType.Override)] public Vector2 inputVector2Value;
        [Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Never, connectionType = ConnectionType.Override)] public Vector4 inputVector4Value;
        [Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Never, connectionType = ConnectionType.Override)] public Quaternion inputQuaternionValue;
        [Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Never, connectionType = ConnectionType.Override)] public Color inputColorValue;
        /// <summary>
        /// The getters never write these fields, and because GetDelegate ignores fieldName, any of
        /// these ports receives the getter chosen by Type.
        /// </summary>
        [Output] public bool boolValue;
        [Output] public float floatValue;
        [Output] public string stringValue;
        [Output] public int intValue;
        [Output] public Vector2 vector2Value;
        [Output] public Vector3 vector3Value;
        [Output] public Vector4 vector4Value;
        [Output] public Quaternion quatValue;
        [Output] public Color colorValue;

        /// <summary>
        /// Each delegate is built once per type and cached, so repeated calls for Float return the
        /// same Func&lt;float&gt;; switching Type picks another cache entry without discarding the
        /// first.
        /// </summary>
        public override Delegate GetDelegate(string fieldName)
        {
            switch (Type)
            {
                case SerializedType.Bool:
                    return boolOutput ?? (boolOutput = Bool);
                case SerializedType.String:
                    return stringOutput ?? (stringOutput = String);
                case SerializedType.Int:
                    return intOutput ?? (intOutput = Int);
                case SerializedType.Float:
                    return floatOutput ?? (floatOutput = Float);
                case SerializedType.Vector2:
                    return vector2Output ?? (vector2Output = Vector2);
                case SerializedType.Vector3:
                    return vector3Output ?? (vector3Output = Vector3);
                case SerializedType.Vector4:
                    return vector4Output ?? (vector4Output = Vector4);
                case SerializedType.Quaternion:
                    return quatOutput ?? (quatOutput = Quaternion);
                case SerializedType.Color:
                    return colorOutput ?? (colorOutput = Color);
                default:
                    // Unlisted Type values get a fresh, uncached delegate that yields null.
                    return new Func<object>(() => null);
            }
        }
        /// <summary>
        /// Lazily filled caches for GetDelegate, one per output type; being private and unmarked,
        /// they are not serialized with the node.
        /// </summary>
        private Func<bool> boolOutput;
        private Func<float> floatOutput;
        private Func<int> intOutput;
        private Func<string> stringOutput;
        private Func<Vector2> vector2Output;
        private Func<Vector3> vector3Output;
        private Func<Quaternion> quatOutput;
        private Func<Vector4> vector4Output;
        private Func<Color> colorOutput;


        /// <summary>
        /// Every getter follows one pattern: read the port named by InputType with a zeroed struct
        /// as fallback, pass it to GetStructValue, cast the boxed result, and turn any exception or
        /// unsupported InputType into a default value.
        /// </summary>
        public bool Bool()
        {
            try
            {
                switch (InputType)
                {
                    case SerializedType.Vector3:
                        // The cast is an unboxing, which needs the boxed value's exact type: an
                        // int result makes (bool) throw InvalidCastException, and a null result
                        // throws NullReferenceException; both are caught below.
                        return (bool)serializedObjProperty.GetStructValue(GetInputValue("inputVector3Value", new Vector3()));
                    case SerializedType.Vector2:
                        return (bool)serializedObjProperty.GetStructValue(GetInputValue("inputVector2Value", new Vector2()));
                    case SerializedType.Vector4:
                        return (bool)serializedObjProperty.GetStructValue(GetInputValue("inputVector4Value", new Vector4()));
                    case SerializedType.Quaternion:
                        return (bool)serializedObjProperty.GetStructValue(GetInputValue("inputQuaternionValue", new Quaternion()));
                    case SerializedType.Color:
                        return (bool)serializedObjProperty.GetStructValue(GetInputValue("inputColorValue", new Color()));
                    // InputType values without a port, such as Float, fall here.
                    default:
                        return false;
                }
            }
            catch
            {
                // Any failure, including a null serializedObjProperty or a failed cast, yields
                // false instead of propagating into the graph.
                return false;
            }
        }
        public float Float()
        {
            try
            {
                switch (InputType)
                {
                    case SerializedType.Vector3:
                        // A boxed float such as 1.5f is returned unchanged, but a boxed int 3 is
                        // not widened: the unboxing throws and the method returns 0.
                        return (float)serializedObjProperty.GetStructValue(GetInputValue("inputVector3Value", new Vector3()));
                    case SerializedType.Vector2:
                        return (float)serializedObjProperty.GetStructValue(GetInputValue("inputVector2Value", new Vector2()));
                    case SerializedType.Vector4:
                        return (float)serializedObjProperty.GetStructValue(GetInputValue("inputVector4Value", new Vector4()));
                    case SerializedType.Quaternion:
                        return (float)serializedObjProperty.GetStructValue(GetInputValue("inputQuaternionValue", new Quaternion()));
                    case SerializedType.Color:
                        return (float)serializedObjProperty.GetStructValue(GetInputValue("inputColorValue", new Color()));
                    default:
                        return 0;                }
            }
            catch
            {
                return 0;
            }
        }
        public string String()
        {
            try
            {
                switch (InputType)
                {
                    case SerializedType.Vector3:
                        // A reference cast: a null result passes through as null, while a
                        // non-string result throws and is caught.
                        return (string)serializedObjProperty.GetStructValue(GetInputValue("inputVector3Value", new Vector3()));
                    case SerializedType.Vector2:
                        return (string)serializedObjProperty.GetStructValue(GetInputValue("inputVector2Value", new Vector2()));
                    case SerializedType.Vector4:
                        return (string)serializedObjProperty.GetStructValue(GetInputValue("inputVector4Value", new Vector4()));
                    case SerializedType.Quaternion:
                        return (string)serializedObjProperty.GetStructValue(GetInputValue("inputQuaternionValue", new Quaternion()));
                    case SerializedType.Color:
                        return (string)serializedObjProperty.GetStructValue(GetInputValue("inputColorValue", new Color()));
                    default:
                        return null;
                }
            }
            catch
            {
                return null;
            }
        }
        public int Int()
        {
            try
            {
                switch (InputType)
                {
                    case SerializedType.Vector3:
                        // A boxed float such as 2.7f cannot be unboxed as int, so it is neither
                        // truncated nor rounded and the result is 0.
                        return (int)serializedObjProperty.GetStructValue(GetInputValue("inputVector3Value", new Vector3()));
                    case SerializedType.Vector2:
                        return (int)serializedObjProperty.GetStructValue(GetInputValue("inputVector2Value", new Vector2()));
                    case SerializedType.Vector4:
                        return (int)serializedObjProperty.GetStructValue(GetInputValue("inputVector4Value", new Vector4()));
                    case SerializedType.Quaternion:
                        return (int)serializedObjProperty.GetStructValue(GetInputValue("inputQuaternionValue", new Quaternion()));
                    case SerializedType.Color:
                        return (int)serializedObjProperty.GetStructValue(GetInputValue("inputColorValue", new Color()));
                    default:
                        return 0;
                }
            }
            catch
            {
                return 0;
            }
        }
        public Vector2 Vector2()
        {
            try
            {
                switch (InputType)
                {
                    case SerializedType.Vector3:
                        // No conversion between vector types happens here: a boxed Vector3 cast to
                        // Vector2 throws, even though Unity offers an implicit Vector3-to-Vector2
                        // conversion, and the zero vector comes back.
                        return (Vector2)serializedObjProperty.GetStructValue(GetInputValue("inputVector3Value", new Vector3()));
                    case SerializedType.Vector2:
                        return (Vector2)serializedObjProperty.GetStructValue(GetInputValue("inputVector2Value", new Vector2()));
                    case SerializedType.Vector4:
                        return (Vector2)serializedObjProperty.GetStructValue(GetInputValue("inputVector4Value", new Vector4()));
                    case SerializedType.Quaternion:
                        return (Vector2)serializedObjProperty.GetStructValue(GetInputValue("inputQuaternionValue", new Quaternion()));
                    case SerializedType.Color:
                        return (Vector2)serializedObjProperty.GetStructValue(GetInputValue("inputColorValue", new Color()));
                    default:
                        return new Vector2();
                }
            }
            catch
            {
                return new Vector2();
            }
        }
        public Vector3 Vector3()
        {
            try
            {
                switch (InputType)
                {
                    case SerializedType.Vector3:
                        // A Vector3 result still needs an exact boxed Vector3; a Vector2 member is
                        // not padded with a z of 0 but fails the cast.
                        return (Vector3)serializedObjProperty.GetStructValue(GetInputValue("inputVector3Value", new Vector3()));
                    case SerializedType.Vector2:
                        return (Vector3)serializedObjProperty.GetStructValue(GetInputValue("inputVector2Value", new Vector2()));
                    case SerializedType.Vector4:
                        return (Vector3)serializedObjProperty.GetStructValue(GetInputValue("inputVector4Value", new Vector4()));
                    case SerializedType.Quaternion:
                        return (Vector3)serializedObjProperty.GetStructValue(GetInputValue("inputQuaternionValue", new Quaternion()));
                    case SerializedType.Color:
                        return (Vector3)serializedObjProperty.GetStructValue(GetInputValue("inputColorValue", new Color()));
                    default:
                        return new Vector3();

                }
            }
            catch
            {
                return new Vector3();
            }
        }
        public Quaternion Quaternion()
        {
            try
            {
                switch (InputType)
                {
                    case SerializedType.Vector3:
                        // Only a member whose value is already a Quaternion survives the cast;
                        // anything else, such as a Vector4, returns the all-zero default rather
                        // than Quaternion.identity.
                        return (Quaternion)serializedObjProperty.GetStructValue(GetInputValue("inputVector3Value", new Vector3()));
                    case SerializedType.Vector2:
                        return (Quaternion)serializedObjProperty.GetStructValue(GetInputValue("inputVector2Value", new Vector2()));
                    case SerializedType.Vector4:
                        return (Quaternion)serializedObjProperty.GetStructValue(GetInputValue("inputVector4Value", new Vector4()));
                    case SerializedType.Quaternion:
                        return (Quaternion)serializedObjProperty.GetStructValue(GetInputValue("inputQuaternionValue", new Quaternion()));
                    case SerializedType.Color:
                        return (Quaternion)serializedObjProperty.GetStructValue(GetInputValue("inputColorValue", new Color()));
                    default:
                        return new Quaternion();
                }
            }
            catch
            {
                return new Quaternion();
            }
        }
        public Vector4 Vector4()
        {
            try
            {
                switch (InputType)
                {
                    case SerializedType.Vector3:
                        return (Vector4)serializedObjProperty.GetStructValue(GetInputValue("inputVector3Value", new Vector3()));
                    case SerializedType.Vector2:
                        return (Vector4)serializedObjProperty.GetStructValue(GetInputValue("inputVector2Value", new Vector2()));
                    case SerializedType.Vector4:
                        return (Vector4)serializedObjProperty.GetStructValue(GetInputValue("inputVector4Value", new Vector4()));
                    case SerializedType.Quaternion:
                        return (Vector4)serializedObjProperty.GetStructValue(GetInputValue("inputQuaternionValue", new Quaternion()));
                    case SerializedType.Color:
                        return (Vector4)serializedObjProperty.GetStructValue(GetInputValue("inputColorValue", new Color()));
                    default:
                        return new Vector4();
                }
            }
            catch
            {
                return new Vector4();
            }
        }
        public Color Color()
        {
            try
            {
                switch (InputType)
                {
                    case SerializedType.Vector3:
                        // Likewise no Vector4-to-Color conversion is applied; a boxed Vector4
                        // makes this return transparent black.
                        return (Color)serializedObjProperty.GetStructValue(GetInputValue("inputVector3Value", new Vector3()));
                    case SerializedType.Vector2:
                        return (Color)serializedObjProperty.GetStructValue(GetInputValue("inputVector2Value", new Vector2()));
                    case SerializedType.Vector4:
                        return (Color)serializedObjProperty.GetStructValue(GetInputValue("inputVector4Value", new Vector4()));
                    case SerializedType.Quaternion:
                        return (Color)serializedObjProperty.GetStructValue(GetInputValue("inputQuaternionValue", new Quaternion()));
                    case SerializedType.Color:
                        return (Color)serializedObjProperty.GetStructValue(GetInputValue("inputColorValue", new Color()));
                    default:
                        return new Color();

                }
            }
            catch
            {
                return new Color();
            }
        }
    }


    /// <summary>
    /// Custom xNode body for the node: draws the two type pickers, the active input, a member
    /// picker bound to the connected port's type, a read-only preview and the active output.
    /// </summary>
    [CustomNodeEditor(typeof(TelraFen_GetVariablePropertyNode))]
    public class TelraFen_GetVariablePropertyNodeNodeEditor : NodeEditor
    {
        /// <summary>
        /// Rebuilt from the current skin's label style on each GUI pass; used to draw the chosen
        /// member's name over the popup button.
        /// </summary>
        GUIStyle PopupLabelStyle;
        public override void OnBodyGUI()
        {
            PopupLabelStyle = new GUIStyle(GUI.skin.label)
            {
                fontSize = 12, alignment = TextAnchor.MiddleLeft, padding = new RectOffset(4, 14, 0, 0),
            };

            // Pulls the node's current field values into serializedObject before drawing; both
            // exit paths end with ApplyModifiedProperties so edits made here are written back.
            serializedObject.Update();

            var target = this.target as TelraFen_GetVariablePropertyNode;
            // Both type pickers are drawn every pass, so changing InputType at once changes which
            // input field and port are used below.
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("InputType"),true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Type"), true);

            EditorGUILayout.LabelField("Property/field:");
            var rect = GUILayoutUtility.GetRect(GUIContent.none, GUIStyle.none);
            // The popup rect starts at width/2.4 into the reserved row and is width/1.7 wide, e.g.
            // a 300-pixel row gives an offset of 125 and a width of about 176.5, plus 2 pixels of
            // height.
            Rect spaceB = new Rect(new Vector2(rect.x + rect.width/2.4f, rect.y), new Vector2(rect.width / 1.7f, rect.height+2));

            // Only the input field matching InputType is drawn; other InputType values draw none.
            switch (target.InputType){
                case SerializedType.Vector2:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputVector2Value"), true);
                    break;
                case SerializedType.Vector3:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputVector3Value"), true);
                    break;
                case SerializedType.Vector4:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputVector4Value"), true);
                    break;
                case SerializedType.Quaternion:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputQuaternionValue"), true);
                    break;
                case SerializedType.Color:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputColorValue"), true);
                    break;

            }

            // Looks up the connection of that same port; having none, including for InputType
            // values without a port, ends the body early and hides the member picker, preview and
            // outputs.
            NodePort input = null;
            switch (target.InputType)
            {
                case SerializedType.Vector2:
                    input = target.GetInputPort("inputVector2Value").Connection;
                    break;
                case SerializedType.Vector3:
                    input = target.GetInputPort("inputVector3Value").Connection;
                    break;
                case SerializedType.Vector4:
                    input = target.GetInputPort("inputVector4Value").Connection;
                    break;
                case SerializedType.Quaternion:
                    input = target.GetInputPort("inputQuaternionValue").Connection;
                    break;
                case SerializedType.Color:
                    input = target.GetInputPort("inputColorValue").Connection;
                    break;

            }
            if (input == null)
            {
                // Applied here too so the picker and input edits above are not lost on this early
                // return.
                serializedObject.ApplyModifiedProperties();
                return;
            }
               
           

            // The type handed to the member menu and shown on the button comes from the connected
            // output port, not from InputType.
            var connectedType = input.ValueType;

            // An empty-content button styled as a popup, 2 pixels taller than the row; clicking
            // queues the menu on the window's onLateGUI, passing spaceB, the connected type, Type
            // and both the live and serialized forms of serializedObjProperty.
            if (GUI.Button(spaceB, GUIContent.none, new GUIStyle(EditorStyles.popup) { fixedHeight = rect.height + 2 }))
            {
                NodeEditorWindow.current.onLateGUI += () => { PropertySelectionMenu.ShowComponentMenu(spaceB, connectedType, target.Type, target.serializedObjProperty, serializedObject.FindProperty("serializedObjProperty")); };
            }

            GUILayout.Space(5);

            // The label is drawn over the button's rect, so a connected UnityEngine.Vector3 with
            // member x reads "Vector3: x".
            if (target.serializedObjProperty.PropertyName != null)
            {
                GUI.Label(spaceB, ( connectedType.ToString().Replace("UnityEngine.",""))+": " + target.serializedObjProperty.PropertyName, PopupLabelStyle);
            }
            // The preview is drawn disabled so it cannot be edited, then GUI.enabled is restored
            // so later fields stay editable; a null value prints as "null".
            GUI.enabled = false;
            var _outputValue = target.serializedObjProperty.GetValue() == null ? "null" : target.serializedObjProperty.GetValue().ToString();
            EditorGUILayout.TextField(target.serializedObjProperty.Target + ", " + target.serializedObjProperty.PropertyName + ": " + _outputValue);
            GUI.enabled = true;
            // Only the output field matching Type is shown, mirroring the getter GetDelegate
            // returns.
            switch (target.Type)
            {
                case SerializedType.Bool:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("boolValue"), true);
                    break;
                case SerializedType.String:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("stringValue"), true);
                    break;
                case SerializedType.Int:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("intValue"), true);
                    break;
                case SerializedType.Float:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("floatValue"), true);
                    break;
                case SerializedType.Vector2:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("vector2Value"), true);
                    break;
                case SerializedType.Vector3:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("vector3Value"), true);
                    break;
                case SerializedType.Vector4:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("vector4Value"), true);
                    break;
                case SerializedType.Quaternion:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("quatValue"), true);
                    break;
                case SerializedType.Color:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("colorValue"), true);
                    break;
            }
            // Writes back any edits from the pickers and fields drawn in this pass.
            serializedObject.ApplyModifiedProperties();
        }
        /// <summary>
        /// Fixed node width in pixels; the popup rect above scales from the row width this
        /// produces.
        /// </summary>
        public override int GetWidth()
        {
            return 350;
        }
    }
}
