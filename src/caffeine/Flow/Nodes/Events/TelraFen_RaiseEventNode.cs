/*
 * A graph action that raises a parameterless flow event asset when the node runs; its editor adds
 * the asset field below the base body.
 */
using Caffeine.ScriptableObjects;
using UnityEditor;
using XNode;
using XNodeEditor;
using Caffeine.Flow.Nodes.Actions;

namespace Caffeine.Flow.Nodes.Events
{
    [CreateNodeMenu("Flow/Events/Raise Flow Event")]
    public class TelraFen_RaiseEventNode : TelraFen_UpdatableNode
    {
        public NodeEventSO flowEvent;

        public override void Main()
        {
            // With no asset assigned, the node does nothing instead of failing.
            if (flowEvent != null) flowEvent.Raise();
        }
    }

    [CustomNodeEditor(typeof(TelraFen_RaiseEventNode))]
    public class TelraFen_RaiseEventNodeEditor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            // Update Serialized Object
            serializedObject.Update();

            // Get Main Node
            base.OnBodyGUI();

            // Get Nodes Fields
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("flowEvent"), true);

            // Apply Property Modifications
            serializedObject.ApplyModifiedProperties();
        }
    }
}
