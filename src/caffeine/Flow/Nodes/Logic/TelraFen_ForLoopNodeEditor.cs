/*
 * Draws the for loop node's body: the base editor's event ports, then the first, last and step
 * inputs, the body output and the index output.
 */
using Caffeine.Flow.Nodes.Actions;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Logic
{
    [CustomNodeEditor(typeof(TelraFen_ForLoopNode))]
    public class TelraFen_ForLoopNodeEditor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            //Draw event ins and event outs
            base.OnBodyGUI();
            
            // Runs after the base call so the fields below start from current serialized values.
            // ApplyModifiedProperties then commits the edits.
            serializedObject.Update();
            //Config input
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("first"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("last"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("step"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("body"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("index"), true);
            
            serializedObject.ApplyModifiedProperties();
            
        }

        
  
    }
}
