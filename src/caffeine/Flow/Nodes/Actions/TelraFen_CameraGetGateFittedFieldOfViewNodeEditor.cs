/*
 * Draws the field of view node body: the base drawing, then the camera input and the Value output,
 * read through Update and written back through ApplyModifiedProperties.
 */
using UnityEngine;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
  [CustomNodeEditor(typeof(TelraFen_CameraGetGateFittedFieldOfViewNode))]
  public class TelraFen_CameraGetGateFittedFieldOfViewNodeEditor : TelraFen_UpdatableNodeEditor
  {
    public override void OnBodyGUI()
    {
      base.OnBodyGUI();
      serializedObject.Update();
      NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("camera"), true);
      NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"), true);
      serializedObject.ApplyModifiedProperties();
    }
  }
}
