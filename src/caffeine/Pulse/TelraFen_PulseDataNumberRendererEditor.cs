/*
 * Inspector for the number renderer that replaces the raw dataFieldIndex integer with a popup of
 * named fields. OnEnable fills a label list with simulation time first and then each data request
 * in list order. Each inspector redraw clamps the saved index to that list, lets the user choose,
 * and applies the change to the serialized object.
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
    /// Inspector for TelraFen_PulseDataNumberRenderer; it builds the same popup as the line renderer's
    /// editor.
    /// </summary>
    [CustomEditor(typeof(TelraFen_PulseDataNumberRenderer))]
    public class TelraFen_PulseDataNumberRendererEditor : UnityEditor.Editor
    {
        // Properties
        SerializedProperty sourceProp;
        /// <summary>
        /// Holds a position in stringFields, not an identifier, so it stays meaningful only while
        /// the label order is unchanged.
        /// </summary>
        SerializedProperty dataFieldIndexProp;

        private string[] stringFields;
        StringList fields;

        /// <summary>
        /// Popup position equals list position plus one: HeartRate is 2 and SkinTemperature is 10.
        /// The list must stay in step with whatever the renderer uses to read the same index.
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
            // The time entry takes index 0, so every data request label is offset by one.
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

            // Clamping keeps a stale or out-of-range saved value inside 0 to fields.Count - 1;
            // here that is 0 to 11, so 20 becomes 11.
            dataFieldIndexProp.intValue = Mathf.Clamp(dataFieldIndexProp.intValue, 0, fields.Count - 1);
            dataFieldIndexProp.intValue = EditorGUILayout.Popup("Data field", dataFieldIndexProp.intValue, stringFields);

            // Draw properties excluding m_Script
            DrawPropertiesExcluding(serializedObject, "m_Script");

            // Apply modified properties
            serializedObject.ApplyModifiedProperties();
        }
    }
}
