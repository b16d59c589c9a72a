/*
 * Draws the stereo copy node body: the base drawing, then the camera port and the eye enum,
 * between Update and ApplyModifiedProperties so that a changed eye is saved.
 */
using UnityEngine;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
  [CustomNodeEditor(typeof(TelraFen_CameraCopyStereoDeviceProjectionMatrixToNonJitteredNode))]
  public class TelraFen_CameraCopyStereoDeviceProjectionMatrixToNonJitteredNodeEditor : TelraFen_UpdatableNodeEditor
  {
    public override void OnBodyGUI()
    {
      base.OnBodyGUI();
      serializedObject.Update();
      NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("camera"), true);
      NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("eye"), true);
      serializedObject.ApplyModifiedProperties();
    }
  }
}
