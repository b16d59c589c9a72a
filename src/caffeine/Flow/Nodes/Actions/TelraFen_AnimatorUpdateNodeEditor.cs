/*
 * Draws the Update node body: the base drawing, then the animator and deltaTime fields, read
 * through Update and written back through ApplyModifiedProperties.
 */
using UnityEngine;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
  [CustomNodeEditor(typeof(TelraFen_AnimatorUpdateNode))]
  public class TelraFen_AnimatorUpdateNodeEditor : TelraFen_UpdatableNodeEditor
  {
    public override void OnBodyGUI()
    {
      base.OnBodyGUI();
      serializedObject.Update();
      NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("animator"), true);
      NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("deltaTime"), true);
      serializedObject.ApplyModifiedProperties();
    }
  }
}
