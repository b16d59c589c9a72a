/*
 * Draws the body of the GameObject property node. It shows Type and the GameObject input. Once the
 * input is connected, it adds a popup over a reserved row that opens a property menu built from
 * Type alone, a label showing the connected type and chosen property, and the one value field
 * matching Type. Serialized fields are edited between Update and ApplyModifiedProperties, while
 * the quaternion is assigned directly on the node.
 */
using Caffeine.Flow.Serialization;
using UnityEditor;
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CustomNodeEditor(typeof(TelraFen_SetGOPropertyNode))]
    public class TelraFen_SetGOPropertyNodeEditor : TelraFen_UpdatableNodeEditor
    {
        private TelraFen_SetGOPropertyNode _node;
        /// <summary>
        /// Casts target on first access and caches it in _node.
        /// </summary>
        private TelraFen_SetGOPropertyNode sP => _node == null ? (_node = (TelraFen_SetGOPropertyNode)target) : _node;
        private GUIStyle PopupLabelStyle;
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();

            // An empty or missing property name turns all later drawing in this body red.
            if (string.IsNullOrEmpty(sP.serializedObjProperty.PropertyName))
            {
                GUI.color = Color.red;
            }

            PopupLabelStyle = new GUIStyle(GUI.skin.label) { fontSize = 12, alignment = TextAnchor.MiddleLeft, padding = new RectOffset(4, 14, 0, 0) };

            serializedObject.Update();

            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Type"));

            // Reserves a blank row under the Type field. The popup occupies its right half: x is
            // offset by width/2, width is width/2.1, and the height is 2 pixels taller.
            Rect spaceB = GUILayoutUtility.GetRect(GUIContent.none, GUIStyle.none);
            Rect spaceA = new Rect(new Vector2(spaceB.x + spaceB.width / 2, spaceB.y), new Vector2(spaceB.width / 2.1f, spaceB.height + 2));

            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputGameObjectValue"));
            // Without a connected GameObject, the popup, label and value field are skipped, but
            // edits made so far are still applied.
            if (sP.GetInputPort("inputGameObjectValue").Connection == null) {
                serializedObject.ApplyModifiedProperties();
                return;
            }

            // Used here only for the label text. The menu below is not filtered by it.
            System.Type connectedType = sP.GetInputPort("inputGameObjectValue").Connection.ValueType;

            if (GUI.Button(spaceA, GUIContent.none, new GUIStyle(EditorStyles.popup) { fixedHeight = spaceB.height + 2 }))
            {
                // Deferred to onLateGUI so the menu opens after this GUI pass. It gets both the
                // property object and its SerializedProperty to record the selection.
                NodeEditorWindow.current.onLateGUI += () => PropertySelectionMenu.ShowDynamicGameObjectMenu(spaceA, sP.Type, sP.serializedObjProperty, serializedObject.FindProperty("serializedObjProperty"));
            }
            GUILayout.Space(5);

            // Only null hides the label, so an empty name shows "GameObject: " when the connected
            // output is declared as GameObject.
            if (sP.serializedObjProperty.PropertyName != null)
            {
                GUI.Label(spaceA, connectedType.ToString().Replace("UnityEngine.", "") + ": " + sP.serializedObjProperty.PropertyName, PopupLabelStyle);
            }



            // Draws only the value field that matches Type. Fields for other types are left
            // intact.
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
                        // Shown as a Vector4 of raw x, y, z, w values and converted back with
                        // Utility. The result is written onto the node directly, not through
                        // serializedObject.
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
        /// Keeps the persisted width at 350 or more, writing the clamped value back before
        /// returning it.
        /// </summary>
        public override int GetWidth()
        {
            updatableNode.customWidth = Mathf.Max(350, updatableNode.customWidth);
            return updatableNode.customWidth;
        }
    }
}
