/*
 * Draws the spatializer node body: the base drawing, then the audiosource, index and value inputs
 * and the Value output. "value" and "Value" differ only in case and name different fields.
 */
using UnityEngine;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
  [CustomNodeEditor(typeof(TelraFen_AudioSourceSetSpatializerFloatNode))]
  public class TelraFen_AudioSourceSetSpatializerFloatNodeEditor : TelraFen_UpdatableNodeEditor
  {
    public override void OnBodyGUI()
    {
      base.OnBodyGUI();
      serializedObject.Update();
      NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("audiosource"), true);
      NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("index"), true);
      NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("value"), true);
      NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"), true);
      serializedObject.ApplyModifiedProperties();
    }
  }
}
