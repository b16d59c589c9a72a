/*
 * Draws the WriteDefaultValues node body: the base drawing, then the animator field, synced
 * through Update and ApplyModifiedProperties.
 */
using UnityEngine;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
  [CustomNodeEditor(typeof(TelraFen_AnimatorWriteDefaultValuesNode))]
  public class TelraFen_AnimatorWriteDefaultValuesNodeEditor : TelraFen_UpdatableNodeEditor
  {
    public override void OnBodyGUI()
    {
      base.OnBodyGUI();
      serializedObject.Update();
      NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("animator"), true);
      serializedObject.ApplyModifiedProperties();
    }
  }
}
