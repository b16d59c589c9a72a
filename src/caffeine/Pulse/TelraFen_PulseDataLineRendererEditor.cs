/*
 * Custom inspector for the line renderer that shows dataFieldIndex as a labelled popup instead of
 * a raw integer. OnEnable builds the popup labels once: a fixed simulation-time entry, then one
 * label per entry of data_requests. OnInspectorGUI clamps the stored index into the label range,
 * shows the popup, and writes the chosen index back through the serialized object.
 */
using UnityEditor;
using UnityEngine;
using System;
using Caffeine.Pulse;
using System.Collections.Generic;
using Pulse.CDM;

namespace Caffeine.Pulse
{
    /// <summary>
    /// Inspector for TelraFen_PulseDataLineRenderer that shows the stored dataFieldIndex as a popup of
    /// named data fields instead of a bare integer.
    /// </summary>
    [CustomEditor(typeof(TelraFen_PulseDataLineRenderer))]
    public class TelraFen_PulseDataLineRendererEditor : UnityEditor.Editor
    {
        // Properties
        SerializedProperty sourceProp;
        /// <summary>
        /// The stored integer is a position in stringFields, so its meaning depends on the order of
        /// the label list built in OnEnable.
        /// </summary>
        SerializedProperty dataFieldIndexProp;

        private string[] stringFields;
        StringList fields;

        /// <summary>
        /// The order here defines the stored indices, shifted by one for the time entry: index 1 is
        /// the ECG lead, index 2 HeartRate, and index 11 the Carina partial pressure. Inserting or
        /// reordering entries silently changes what existing assets point at.
        /// </summary>
        List<SEDataRequest> data_requests = new List<SEDataRequest>()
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
            SEDataRequest.CreateGasCompartmentDataRequest("Carina", "CarbonDioxide", "PartialPressure", PressureUnit.mmHg)
        };

        void OnEnable()
        {
            // Initialize serialized properties
            sourceProp = serializedObject.FindProperty("patient");
            dataFieldIndexProp = serializedObject.FindProperty("dataFieldIndex");

            fields = new StringList();
            // Index 0 is reserved for simulation time, ahead of every data request.
            fields.Add("Simulation Time(s)");

            for (int i = 0; i < data_requests.Count; i++)
                fields.Add(data_requests[i].ToString().Replace("/","∕"));

            this.stringFields = fields.list.ToArray();
        }

        public override void OnInspectorGUI()
        {
            // Update the serialized object
            serializedObject.Update();

            EditorGUILayout.PropertyField(sourceProp, new GUIContent("Patient"));

            // With 12 labels the valid range is 0 to 11, so a stored 15 becomes 11 and -1 becomes
            // 0 before the popup draws it.
            dataFieldIndexProp.intValue = Mathf.Clamp(dataFieldIndexProp.intValue, 0, fields.Count - 1);
            dataFieldIndexProp.intValue = EditorGUILayout.Popup("Data field", dataFieldIndexProp.intValue, stringFields);

            // Draw properties excluding m_Script
            DrawPropertiesExcluding(serializedObject, "m_Script");

            // Apply modified properties
            serializedObject.ApplyModifiedProperties();
        }
    }
}
