/*
 * Custom editor for the Pulse data node that lets the user pick dataFieldIndex from a popup of
 * labels. The label list is built on the first draw, with "Simulation Time(s)" at index 0 followed
 * by one label per data request in the order listed. With these 11 requests, the indices run from
 * 0 to 11. Before drawing, the stored index is clamped into that range.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Caffeine.Flow.Graphs;
using XNodeEditor;
using UnityEditor;
using Pulse.CDM;

namespace Caffeine.Flow.Nodes.Pulse
{
    [CustomNodeEditor(typeof(TelraFen_PulseDataNode))]
    public class TelraFen_PulseDataNodeEditor : NodeEditor
    {
        /// <summary>
        /// An entry's position in this list, plus one, is the index saved on the node and used by
        /// its GetValue to pick a valuesTable row. Reordering or inserting entries here changes
        /// what existing nodes read.
        /// </summary>
        List<SEDataRequest> data_requests = new List<SEDataRequest>
        {
                SEDataRequest.CreateECGDataRequest("Lead3ElectricPotential", ElectricPotentialUnit.mV),
                SEDataRequest.CreatePhysiologyDataRequest("HeartRate", FrequencyUnit.Per_min),
                SEDataRequest.CreatePhysiologyDataRequest("ArterialPressure", PressureUnit.mmHg),
                SEDataRequest.CreatePhysiologyDataRequest("MeanArterialPressure", PressureUnit.mmHg),
                SEDataRequest.CreatePhysiologyDataRequest("SystolicArterialPressure", PressureUnit.mmHg),
                SEDataRequest.CreatePhysiologyDataRequest("DiastolicArterialPressure", PressureUnit.mmHg),
                SEDataRequest.CreatePhysiologyDataRequest("OxygenSaturation"),
                SEDataRequest.CreatePhysiologyDataRequest("EndTidalCarbonDioxidePressure", PressureUnit.mmHg),
                SEDataRequest.CreatePhysiologyDataRequest("RespirationRate", FrequencyUnit.Per_min),
                SEDataRequest.CreatePhysiologyDataRequest("SkinTemperature", TemperatureUnit.C),
                SEDataRequest.CreateGasCompartmentDataRequest("Carina", "CarbonDioxide", "PartialPressure", PressureUnit.mmHg),
            };

        SerializedProperty sourceProp;
        SerializedProperty dataFieldIndexProp;
        string[] stringFields;
        StringList fields;

        public override void OnBodyGUI()
        {
            if (fields == null)
            {
                fields = new StringList();
                fields.Add("Simulation Time(s)");
                // Unity's popup treats "/" as a submenu separator, so slashes in labels are
                // swapped for the look-alike division slash to keep each label a single entry.
                for (int i = 0; i < data_requests.Count; i++) fields.Add(data_requests[i].ToString().Replace("/", "∕"));
                stringFields = fields.list.ToArray();
            }

            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("patient"));
            dataFieldIndexProp = serializedObject.FindProperty("dataFieldIndex");
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("multiplier"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("value"));

            Rect area = GUILayoutUtility.GetRect(GUIContent.none, GUIStyle.none);
            Rect leftSide = new Rect(area.position, new Vector2(area.width / 2.5f, area.height + 2f));
            Rect rightSide = new Rect(new Vector2(area.x + (area.width / 2.4f), area.y), new Vector2(area.width / 1.7f, area.height + 2f));

            // Example: a stored index of 15 becomes 11, the last entry, and a negative index
            // becomes 0.
            dataFieldIndexProp.intValue = Mathf.Clamp(dataFieldIndexProp.intValue, 0, fields.Count - 1);
            dataFieldIndexProp.intValue = EditorGUILayout.Popup("Data field", dataFieldIndexProp.intValue, stringFields);

            serializedObject.ApplyModifiedProperties();
        }

        public override int GetWidth() => 350;
    }
}
