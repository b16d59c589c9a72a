/*
 * Draws the graph-editor node for a network variable bound to a global variable asset. It shows a
 * tinted icon, a title built from the bound asset's name, entry and exit ports with arrow
 * textures, and an asset picker. Once an asset is chosen it adds an input field and a
 * current-value field chosen by the asset's Type. OnBodyGUI brackets all of this between
 * serializedObject.Update and ApplyModifiedProperties, so the string-named PropertyField calls
 * edit a fresh copy of the node's serialized fields that is written back at the end. The asset
 * reference, the vector and quaternion inputs and the asset's live value are instead assigned
 * straight onto the objects.
 */
using Caffeine.Flow.Nodes.Variables;
using Caffeine.Flow.Serialization;

using UnityEditor;

using UnityEngine;

using XNodeEditor;

namespace Caffeine.Flow.Nodes.Networking
{
    [CustomNodeEditor(typeof(TelraFen_GlobalNetVariable))]
    public class TelraFen_GlobalNetVariableEditor : TelraFen_NodeEditor
    {
        /// <summary>
        /// Loaded once when the editor instance is constructed; every OnIconGUI call reuses the
        /// same GUIContent.
        /// </summary>
        private readonly GUIContent _icon = EditorGUIUtility.TrIconContent(Resources.Load<Texture2D>("Icons/data_object"));

        private TelraFen_GlobalNetVariable _variable;
        /// <summary>
        /// Casts target on first read and caches the result, so later reads skip the cast; the
        /// CustomNodeEditor attribute ties this editor to TelraFen_GlobalNetVariable, which keeps
        /// the cast valid.
        /// </summary>
        private TelraFen_GlobalNetVariable Variable
        {
            get
            {
                if (_variable == null)
                {
                    _variable = (TelraFen_GlobalNetVariable) target;
                }
                return _variable;
            }
        }

        protected override void OnIconGUI()
        {
            // GUI.color is global state, so the previous tint is saved and put back after drawing;
            // otherwise the blue would spill onto everything drawn after the icon.
            var color = GUI.color;
            GUI.color = new Color(0f, 0f, 0.75f);
            TelraFen_NodeEditorUtility.DrawIcon(_icon);
            GUI.color = color;
        }
        protected override void OnTitleGUI()
        {
            // With no asset bound, the name part is empty and the header reads just " (Global)".
            GUILayout.Label($"{(Variable.globalVariable != null ? Variable.globalVariable.name : string.Empty)} (Global)", NodeEditorResources.styles.nodeHeader, GUILayout.Height(30));
        }

        public override void OnBodyGUI()
        {
            // Pulls the node's current field values into serializedObject before any PropertyField
            // below reads them.
            serializedObject.Update();

            // "entry" and "exit" must match port names declared on the node type; a name with no
            // matching input or output port gives a null port here.
            var inputPort = ((TelraFen_GlobalNetVariable) target).GetInputPort("entry");
            var outputPort = ((TelraFen_GlobalNetVariable) target).GetOutputPort("exit");

            // The input port is pinned at a fixed node-local position, and its arrow is drawn at a
            // fixed rectangle beside it rather than through the layout.
            NodeEditorGUILayout.PortField(new Vector2(0, 36), inputPort);
            var lastRect = GUILayoutUtility.GetLastRect();
            var arrow = new Rect(14, 34, 20, 20);
            GUI.DrawTexture(arrow, FlowEditorResources.netEntryArrow);

            // The exit port's position comes from the last layout rect. Its width is widened by
            // the output port style's right padding, x moves to that widened width, and y is
            // offset by 32. For example, a last rect at (0, 0), 200 wide, with padding 10 puts the
            // exit port at (210, 32) and its arrow at x = 206.
            lastRect.width += NodeEditorWindow.current.graphEditor.GetPortStyle(outputPort).padding.right;
            Vector2 pos = lastRect.position + new Vector2(lastRect.width, 32);


            var arrow2 = new Rect(lastRect.width - 4, 34, 20, 20);
            GUI.DrawTexture(arrow2, FlowEditorResources.netEntryArrow);

            NodeEditorGUILayout.PortField(pos, outputPort);

            
            // Reserves 20 pixels beneath the hand-placed ports before the layout controls begin.
            EditorGUILayout.Space(20);

            // allowSceneObjects is false, so only assets can be picked; choosing None sets the
            // reference to null and hides everything below.
            Variable.globalVariable = (TelraFen_Variable)EditorGUILayout.ObjectField(Variable.globalVariable, typeof(TelraFen_Variable), false);

            if (Variable.globalVariable != null)
            {
                // Draws the field that supplies the value to write, chosen by the bound asset's
                // Type; a Type not listed here draws nothing.
                switch (Variable.globalVariable.Type)
                {
                    case SerializedType.Bool:
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputGlobalBoolValue"), new GUIContent("Bool"));
                        break;
                    case SerializedType.String:
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputGlobalStringValue"), new GUIContent("String"));
                        break;
                    case SerializedType.Int:
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputGlobalIntValue"), new GUIContent("Int"));
                        break;
                    case SerializedType.Float:
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputGlobalFloatValue"), new GUIContent("Float"));
                        break;
                    case SerializedType.Vector2:
                        // Vector cases draw the port with its label themselves, then a separate
                        // unlabelled field that writes straight to the node's field; that field
                        // appears whether or not the port is connected.
                        var vec2 = Variable.GetInputPort("inputGlobalVector2Value");
                        NodeEditorGUILayout.PortField(new GUIContent("Vector2"), vec2);
                        Variable.inputGlobalVector2Value = EditorGUILayout.Vector2Field(GUIContent.none, Variable.inputGlobalVector2Value);
                        break;
                    case SerializedType.Vector3:
                        var vec3 = Variable.GetInputPort("inputGlobalVector3Value");
                        NodeEditorGUILayout.PortField(new GUIContent("Vector3"), vec3);
                        Variable.inputGlobalVector3Value = EditorGUILayout.Vector3Field(GUIContent.none, Variable.inputGlobalVector3Value);
                        break;
                    case SerializedType.Vector4:
                        var vec4 = Variable.GetInputPort("inputGlobalVector4Value");
                        NodeEditorGUILayout.PortField(new GUIContent("Vector4"), vec4);
                        Variable.inputGlobalVector4Value = EditorGUILayout.Vector4Field(GUIContent.none, Variable.inputGlobalVector4Value);
                        break;
                    case SerializedType.Quaternion:
                        // Unlike the vector cases, the quaternion's fallback field is hidden while
                        // the port is connected. It is edited as four raw components, converted in
                        // and out with QuaternionToVector4 and Vector4ToQuaternion.
                        var quat = Variable.GetInputPort("inputGlobalQuatValue");
                        NodeEditorGUILayout.PortField(new GUIContent("Quaternion"), quat);
                        if (!quat.IsConnected)
                        {                         
                            Variable.inputGlobalQuatValue = EditorGUILayout.Vector4Field(GUIContent.none, Variable.inputGlobalQuatValue.QuaternionToVector4()).Vector4ToQuaternion();
                        }                     
                        break;
                    case SerializedType.Color:
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputGlobalColorValue"), new GUIContent("Color"));
                        break;
                    case SerializedType.Long:
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputGlobalLongValue"), new GUIContent("Long"));
                        break;
                }

                // Draws a faint horizontal rule by tinting the slider skin black at 20% opacity,
                // then restores the tint.
                var c = GUI.color;
                GUI.color = new Color(0f, 0f, 0f, 0.2f);
                EditorGUILayout.LabelField("", GUI.skin.horizontalSlider);
                GUI.color = c;

                // The current-value controls are disabled in play mode; the earlier enabled state
                // is put back afterwards so the rest of the node is unaffected.
                bool e = GUI.enabled;
                GUI.enabled = !Application.isPlaying;
                EditorGUILayout.LabelField("Current Value");
                // Each case unboxes the asset's stored value with a cast to the Type's C# type, so
                // the stored object must already be of that type. A mismatch throws
                // InvalidCastException, and a null read as a value type throws
                // NullReferenceException. Edits go straight into the asset's value, beside a
                // PropertyField for the node's matching field.
                switch (Variable.globalVariable.Type)
                {
                    case SerializedType.Bool:
                        EditorGUILayout.BeginHorizontal();
                        Variable.globalVariable.value.Value = EditorGUILayout.Toggle((bool)Variable.globalVariable.value.Value);
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("boolGlobalValue"), new GUIContent("Bool"));
                        EditorGUILayout.EndHorizontal();
                        break;
                    case SerializedType.String:
                        EditorGUILayout.BeginHorizontal();
                        Variable.globalVariable.value.Value = EditorGUILayout.TextField((string)Variable.globalVariable.value.Value);
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("stringGlobalValue"), new GUIContent("String"));
                        EditorGUILayout.EndHorizontal();
                        break;
                    case SerializedType.Int:
                        EditorGUILayout.BeginHorizontal();
                        Variable.globalVariable.value.Value = EditorGUILayout.IntField((int)Variable.globalVariable.value.Value);
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("intGlobalValue"), new GUIContent("Int"));
                        EditorGUILayout.EndHorizontal();
                        break;
                    case SerializedType.Float:
                        EditorGUILayout.BeginHorizontal();
                        Variable.globalVariable.value.Value = EditorGUILayout.FloatField((float)Variable.globalVariable.value.Value);
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("floatGlobalValue"), new GUIContent("Float"));
                        EditorGUILayout.EndHorizontal();
                        break;
                    case SerializedType.Vector2:
                        Variable.globalVariable.value.Value = EditorGUILayout.Vector2Field(GUIContent.none, (Vector2)Variable.globalVariable.value.Value);
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("vector2GlobalValue"), new GUIContent("Vector2"));
                        break;
                    case SerializedType.Vector3:
                        Variable.globalVariable.value.Value = EditorGUILayout.Vector3Field(GUIContent.none, (Vector3)Variable.globalVariable.value.Value);
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("vector3GlobalValue"), new GUIContent("Vector3"));
                        break;
                    case SerializedType.Vector4:
                        Variable.globalVariable.value.Value = EditorGUILayout.Vector4Field(GUIContent.none, (Vector4)Variable.globalVariable.value.Value);
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("vector4GlobalValue"), new GUIContent("Vector4"));
                        break;
                    case SerializedType.Quaternion:
                        // Uses the same four-component round trip as the quaternion input above,
                        // applied to the stored value.
                        Variable.globalVariable.value.Value = EditorGUILayout.Vector4Field(GUIContent.none, ((Quaternion)Variable.globalVariable.value.Value).QuaternionToVector4()).Vector4ToQuaternion();
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("quatGlobalValue"), new GUIContent("Quaternion"));
                        break;
                    case SerializedType.Color:
                        EditorGUILayout.BeginHorizontal();
                        Variable.globalVariable.value.Value = EditorGUILayout.ColorField((Color)Variable.globalVariable.value.Value);
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("colorGlobalValue"), new GUIContent("Color"));
                        EditorGUILayout.EndHorizontal();
                        break;
                    case SerializedType.Long:
                        EditorGUILayout.BeginHorizontal();
                        Variable.globalVariable.value.Value = EditorGUILayout.LongField((long)Variable.globalVariable.value.Value);
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("longGlobalValue"), new GUIContent("Long"));
                        EditorGUILayout.EndHorizontal();
                        break;
                }
                GUI.enabled = e;
            }

            // Writes the PropertyField edits made above back to the node.
            serializedObject.ApplyModifiedProperties();
        }
    }
}
