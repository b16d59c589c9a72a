/*
 * Draws the Stop node body: the base drawing, then the audiosource field, synced through Update
 * and ApplyModifiedProperties.
 */
using UnityEngine;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
  [CustomNodeEditor(typeof(TelraFen_AudioSourceStopNode))]
  public class TelraFen_AudioSourceStopNodeEditor : TelraFen_UpdatableNodeEditor
  {
    public override void OnBodyGUI()
    {
      base.OnBodyGUI();
      serializedObject.Update();
      NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("audiosource"), true);
      serializedObject.ApplyModifiedProperties();
    }
  }
}
