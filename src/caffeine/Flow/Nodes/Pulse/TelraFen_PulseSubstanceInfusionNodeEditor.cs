/*
 * Draws the substance infusion node's body: the base UI, then the patient field, and a
 * CustomSubstance toggle that switches between a Name field and a substance picker. The rate and
 * concentration values follow, each with its units, and all edits are synced through the
 * serialized object.
 */
using UnityEditor;
using UnityEngine;
using Caffeine.Flow.Graphs;
using Caffeine.Flow.Nodes.Actions;
using XNodeEditor;
using Caffeine.Flow.Nodes.Player;
using Pulse.CDM;

namespace Caffeine.Flow.Nodes.Pulse
{
    [CustomNodeEditor(typeof(TelraFen_PulseSubstanceInfusionNode))]
    public class TelraFen_PulseSubstanceInfusionNodeEditor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();
            serializedObject.Update();

            TelraFen_PulseSubstanceInfusionNode node = target as TelraFen_PulseSubstanceInfusionNode;

            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("patient"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("CustomSubstance"));
            // The check reads the node object, which receives the toggle's new value only on
            // ApplyModifiedProperties. The swap between the two fields therefore appears on the
            // next redraw.
            if (node.CustomSubstance)
            {
                NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Name"));
            }
            else
            {
                NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("substance"));
            }
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("rate"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("rateUnits"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("concentration"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("concentrationUnits"));
            serializedObject.ApplyModifiedProperties();
        }
    }
}
