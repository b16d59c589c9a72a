/*
 * Draws the PlayDelayed node body: the base drawing, then the audiosource and delay fields,
 * between Update and ApplyModifiedProperties so that edits persist.
 */
using UnityEngine;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
  [CustomNodeEditor(typeof(TelraFen_AudioSourcePlayDelayedNode))]
  public class TelraFen_AudioSourcePlayDelayedNodeEditor : TelraFen_UpdatableNodeEditor
  {
    public override void OnBodyGUI()
    {
      base.OnBodyGUI();
      serializedObject.Update();
      NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("audiosource"), true);
      NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("delay"), true);
      serializedObject.ApplyModifiedProperties();
    }
  }
}
