/*
 * Draws the body of the material-property node in the node graph editor. After the base body, it
 * syncs the serialized copy of the node and draws the material, property name and type fields. It
 * then draws only the value field that the chosen type uses, and writes any edits back at the end.
 */
using UnityEditor;
using UnityEngine;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
  [NodeEditor.CustomNodeEditor(typeof(TelraFen_SetMaterialPropertyNode))]
  public class TelraFen_SetMaterialPropertyNodeEditor : TelraFen_UpdatableNodeEditor
  {
    private TelraFen_SetMaterialPropertyNode _node;

    /// <summary>
    /// Casts the inspected target once and caches it; the switch below reads type from the node
    /// object itself rather than from the serialized copy.
    /// </summary>
    private TelraFen_SetMaterialPropertyNode Node
    {
      get
      {
        if (_node == null)
        {
          _node = (TelraFen_SetMaterialPropertyNode)target;
        }

        return _node;
      }
    }

    public override void OnBodyGUI()
    {
      base.OnBodyGUI();

      // Update must come before the fields are drawn so they show the node's current data; without
      // ApplyModifiedProperties at the end, edits made here would not be stored.
      serializedObject.Update();

      NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("material"), true);
      NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("property"), true);
      NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("type"), true);

      // Each case maps a type to its field by serialized name, so renaming a field in the node
      // class needs the matching string changed here too. A type with no case draws no value
      // field.
      switch (Node.type)
      {
        case MaterialPropertyType.Color:
          NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("color"), true);
          break;

        case MaterialPropertyType.ColorArray:
          NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("colorArray"), true);
          break;

        case MaterialPropertyType.Float:
          NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("float"), true);
          break;

        case MaterialPropertyType.FloatArray:
          NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("floatArray"), true);
          break;

        case MaterialPropertyType.Integer:
          NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("integer"), true);
          break;

        case MaterialPropertyType.Matrix:
          NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("matrix"), true);
          break;

        case MaterialPropertyType.MatrixArray:
          NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("matrixArray"), true);
          break;

        case MaterialPropertyType.Texture:
          NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("texture"), true);
          break;

        case MaterialPropertyType.TextureOffset:
          NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("textureOffset"), true);
          break;

        case MaterialPropertyType.TextureScale:
          NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("textureScale"), true);
          break;

        case MaterialPropertyType.Vector:
          NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("vector"), true);
          break;

        case MaterialPropertyType.VectorArray:
          NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("vectorArray"), true);
          break;
      }

      serializedObject.ApplyModifiedProperties();
    }
  }
}
