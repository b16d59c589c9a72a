/*
 * Draws the body of the set-property node. It shows the value type, a GameObject field next to a
 * popup button for picking a member, a read-only line with that member's current value, and the
 * input field for the chosen type. The popup menu opens in the window's late GUI pass and receives
 * both the node's stored property and its serialized counterpart. When any control drawn here
 * changes, the node rebinds its stored property to the picked GameObject before the serialized
 * edits are applied.
 */
using System.Linq;
using Caffeine.Flow.Serialization;
using Sirenix.Utilities;
using Sirenix.Utilities.Editor;
using UnityEditor;
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
  [NodeEditor.CustomNodeEditor(typeof(TelraFen_SetPropertyNode))]
  public class TelraFen_SetPropertyNodeEditor : TelraFen_UpdatableNodeEditor
  {
    private TelraFen_SetPropertyNode _node;
    private TelraFen_SetPropertyNode sP
    {
      get
      {
        if (_node == null)
        {
          _node = (TelraFen_SetPropertyNode)target;
        }

        return _node;
      }
    }

    private GUIStyle PopupLabelStyle;
    
    public override void OnBodyGUI()
    {
      base.OnBodyGUI();
      // A missing member name tints the GUI red, and the tint applies to the controls drawn after
      // it in this body.
      if (string.IsNullOrEmpty(sP.serializedObjProperty.PropertyName))
      {
        GUI.color = Color.red;
      }

      PopupLabelStyle = new GUIStyle(GUI.skin.label)
      {
        fontSize = 12, alignment = TextAnchor.MiddleLeft, padding = new RectOffset(4, 14, 0, 0),
      };

      serializedObject.Update();
      // The change check spans every control up to EndChangeCheck, including the object field and
      // the quaternion field, which bypass serializedObject.
      EditorGUI.BeginChangeCheck();

      NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Type"), true);
      EditorGUILayout.LabelField("Target object and property/field:");
      
      // One line is split into two boxes, each width/2.1 wide. For example, a 300-wide line gives
      // two boxes about 142.9 wide, with the second starting at x+150, which leaves a gap of about
      // 7.
      Rect position = GUILayoutUtility.GetRect(GUIContent.none, GUIStyle.none);
      Rect position1 = new Rect(position.position, new Vector2(position.width / 2.1f, position.height + 2));
      Rect position2 = new Rect(new Vector2(position.x + position.width / 2, position.y), new Vector2(position.width / 2.1f, position.height + 2));
      
      sP.targetObj = (GameObject)EditorGUI.ObjectField(position1, sP.targetObj, typeof(GameObject), true);

      // The click only queues ShowMenu on the window's onLateGUI, so the menu opens after this
      // body's layout has finished.
      if (GUI.Button(position2, GUIContent.none, new GUIStyle(EditorStyles.popup){fixedHeight = position.height + 2}))
      {
        NodeEditorWindow.current.onLateGUI += () => PropertySelectionMenu.ShowMenu(position2, sP.targetObj, sP.Type, sP.serializedObjProperty, serializedObject.FindProperty("serializedObjProperty"));
      }

      GUILayout.Space(5f);
      
      // Drawn over the button's rect so the current pick appears as the popup's text.
      if (sP.serializedObjProperty.Target != null && sP.serializedObjProperty.PropertyName != null) GUI.Label(position2, $"{sP.serializedObjProperty.Target} {sP.serializedObjProperty.PropertyName}", PopupLabelStyle);
      
      GUI.enabled = false;
      string dynamicPropValue = sP.serializedObjProperty.GetValue() == null ? "null" : sP.serializedObjProperty.GetValue().ToString();
      EditorGUILayout.TextField($"{sP.serializedObjProperty.Target}, {sP.serializedObjProperty.PropertyName}: {dynamicPropValue}");
      GUI.enabled = true;

      switch (sP.Type)
      {
        case SerializedType.Bool:
          NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputBoolValue"), true);
          break;
        case SerializedType.String:
          NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputStringValue"), true);
          break;
        case SerializedType.Int:
          NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputIntValue"), true);
          break;
        case SerializedType.Float:
          NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputFloatValue"), true);
          break;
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
          // The quaternion is drawn by hand: the port field first, then, only while unlinked, a
          // Vector4 field that Utility converts to and from the quaternion, with the result
          // assigned straight to the node.
          NodePort valueInput = sP.GetInputPort("inputQuatValue");
          NodeEditorGUILayout.PortField(new GUIContent("Input Quaternion"), valueInput);
          if (!valueInput.IsConnected)
          {
            sP.inputQuatValue =
              Utility.Vector4ToQuaternion(EditorGUILayout.Vector4Field(GUIContent.none, Utility.QuaternionToVector4(sP.inputQuatValue)));
          }
          break;
        case SerializedType.Color:
          NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputColorValue"), true);
          break;
        case SerializedType.Long:
          NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputLongValue"), true);
          break;
      }

      if (EditorGUI.EndChangeCheck())
      {
        sP.UpdateSerializedObjProperty();
      }
      serializedObject.ApplyModifiedProperties();
    }

    /// <summary>
    /// Widens the node to at least 350 and stores that width back, so a custom width of 280 becomes
    /// 350 while 420 stays 420.
    /// </summary>
    public override int GetWidth()
    {
      updatableNode.customWidth = Mathf.Max(350, updatableNode.customWidth);
      return updatableNode.customWidth;
    }
  }
}
