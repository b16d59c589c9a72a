/*
 * Draws the StartRecording node body: the base drawing comes first, then the animator and
 * frameCount fields, between Update and ApplyModifiedProperties so that edits reach the node.
 */
using UnityEngine;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
  [CustomNodeEditor(typeof(TelraFen_AnimatorStartRecordingNode))]
  public class TelraFen_AnimatorStartRecordingNodeEditor : TelraFen_UpdatableNodeEditor
  {
    public override void OnBodyGUI()
    {
      base.OnBodyGUI();
      serializedObject.Update();
      NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("animator"), true);
      NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("frameCount"), true);
      serializedObject.ApplyModifiedProperties();
    }
  }
}
