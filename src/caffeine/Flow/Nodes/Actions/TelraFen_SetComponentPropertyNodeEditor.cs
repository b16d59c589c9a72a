/*
 * Draws the body of the component property node. It shows the Type selector and the component
 * input first. Only once a component output is connected does it add a popup button over a
 * reserved row, filtered by the connected output's type and by Type, plus a label naming the
 * chosen property and the single value field that matches Type. Field edits go through
 * serializedObject between Update and ApplyModifiedProperties. The quaternion value is the
 * exception: it is written directly onto the node.
 */
using Caffeine.Flow.Serialization;
using UnityEditor;
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CustomNodeEditor(typeof(TelraFen_SetComponentPropertyNode))]
    public class TelraFen_SetComponentPropertyNodeEditor : TelraFen_UpdatableNodeEditor
    {
        private TelraFen_SetComponentPropertyNode _node;
        /// <summary>
        /// Casts target only on first use and reuses the cached reference afterwards.
        /// </summary>
        private TelraFen_SetComponentPropertyNode sP => _node == null ? (_node = (TelraFen_SetComponentPropertyNode)target) : _node;
        private GUIStyle PopupLabelStyle;
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();

            // GUI.color stays red for everything drawn after this point in the body, marking a
            // node that has no property chosen yet.
            if (string.IsNullOrEmpty(sP.serializedObjProperty.PropertyName))
            {
                GUI.color = Color.red;
            }

            // Rebuilt on every draw from the current skin's label style. The label is drawn inside
            // the popup rectangle.
            PopupLabelStyle = new GUIStyle(GUI.skin.label) { fontSize = 12, alignment = TextAnchor.MiddleLeft, padding = new RectOffset(4, 14, 0, 0) };

            serializedObject.Update();

            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Type"));

            // Reserves an empty layout row between the Type field and the component field. spaceA
            // is the right half of that row: for a 300-pixel row it starts 150 pixels in, is about
            // 142.9 pixels wide (300/2.1), and is 2 pixels taller.
            Rect spaceB = GUILayoutUtility.GetRect(GUIContent.none, GUIStyle.none);
            Rect spaceA = new Rect(new Vector2(spaceB.x + spaceB.width / 2, spaceB.y), new Vector2(spaceB.width / 2.1f, spaceB.height + 2));

            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputComponentValue"));
            NodePort connection = sP.GetInputPort("inputComponentValue").Connection;

            // With no connection there is no type to build the menu from. Edits made so far are
            // still applied before returning, so Type and component changes are not lost.
            if (connection == null)
            {
                serializedObject.ApplyModifiedProperties();
                return;
            }

            // This is the declared type of the connected output, not of the object that will
            // arrive at run time. It drives both the menu filter and the label text.
            System.Type connectedType = connection.ValueType;

            if (GUI.Button(spaceA, GUIContent.none, new GUIStyle(EditorStyles.popup) { fixedHeight = spaceB.height + 2 }))
            {
                // The menu opens in onLateGUI, after the current GUI pass. The lambda captures
                // spaceA and connectedType from this draw, and receives both the live property
                // object and its SerializedProperty so the menu can write the choice.
                NodeEditorWindow.current.onLateGUI += () => PropertySelectionMenu.ShowComponentMenu(spaceA, connectedType, sP.Type, sP.serializedObjProperty, serializedObject.FindProperty("serializedObjProperty"));
            }
            GUILayout.Space(5);

            // The check is only for null, so an empty name still draws a label ending in ": ". For
            // example, a connected UnityEngine.Transform with property "position" reads
            // "Transform: position".
            if (sP.serializedObjProperty.PropertyName != null)
            {
                GUI.Label(spaceA, connectedType.ToString().Replace("UnityEngine.", "") + ": " + sP.serializedObjProperty.PropertyName, PopupLabelStyle);
            }

            // Only the field for the current Type is drawn. Switching Type hides the other fields
            // without clearing them.
            switch (sP.Type)
            {
                case SerializedType.Bool:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputBoolValue"));
                    break;
                case SerializedType.String:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputStringValue"));
                    break;
                case SerializedType.Int:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputIntValue"));
                    break;
                case SerializedType.Float:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputFloatValue"));
                    break;
                case SerializedType.Vector2:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputVector2Value"));
                    break;
                case SerializedType.Vector3:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputVector3Value"));
                    break;
                case SerializedType.Vector4:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputVector4Value"));
                    break;
                case SerializedType.Quaternion:
                    NodePort quatInputPort = sP.GetInputPort("inputQuatValue");
                    NodeEditorGUILayout.PortField(new GUIContent("Input Quaternion"), quatInputPort);

                    if (!quatInputPort.IsConnected)
                    {
                        // The quaternion is edited as four raw components through a Vector4 field,
                        // converted both ways by Utility. It is assigned straight onto the node
                        // rather than through serializedObject.
                        sP.inputQuatValue = Utility.Vector4ToQuaternion(EditorGUILayout.Vector4Field(GUIContent.none, Utility.QuaternionToVector4(sP.inputQuatValue)));
                    }
                    break;
                case SerializedType.Color:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputColorValue"));
                    break;
                case SerializedType.Long:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputLongValue"));
                    break;
            }

            serializedObject.ApplyModifiedProperties();
        }

        /// <summary>
        /// Raises the stored customWidth to at least 350 and writes it back, so 200 becomes 350
        /// while 420 stays 420.
        /// </summary>
        public override int GetWidth()
        {
            updatableNode.customWidth = Mathf.Max(350, updatableNode.customWidth);
            return updatableNode.customWidth;
        }
    }
}
