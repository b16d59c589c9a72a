using UnityEngine;
using System;

using XNode;
using XNodeEditor;

using Pulse.CDM;

using Caffeine.Flow.Nodes.Actions;

namespace Caffeine.Flow.Nodes.Pulse {
	/// <summary>
	/// Applies an Hemorrage Action to the Pulse Patient
	/// </summary>
	[CreateNodeMenu("Flow/Pulse/Actions/Pulse Hemorrage")]
	public class TelraFen_PulseHemorrageNode : TelraFen_PulseActionNode {

		/// <summary>
		/// Hemorrage Type from Pulse
		/// </summary>
		[NodeEnum]
		public eHemorrhage_Type type;
		
		/// <summary>
		/// External compartment type from Pulse
		/// </summary>
		[NodeEnum]
		public TelraFenBodyExternalCompartment externalCompartment;
		/// <summary>
		/// Internal compartment type from Pulse
		/// </summary>
		[NodeEnum]
		public TelraFenBodyInternalCompartment internalCompartment;

		/// <summary>
		/// Whether to apply based on a flow rate, or severity
		/// </summary>
		[NodeEnum]
		public TelraFenFlowOrSeverity flowOrSeverity;

		/// <summary>
		/// The unit for the provided flow rate
		/// </summary>
		[NodeEnum]
		public TelraFenVolumePerTimeUnit rateUnits;

		/// <summary>
		/// The flow rate to use if flowOrSeverity is set to Flow
		/// </summary>
		[Input(
		    connectionType = ConnectionType.Override, 
		    backingValue = ShowBackingValue.Always, 
		    typeConstraint = TypeConstraint.Strict
		)]
		public float rate;

		/// <summary>
		/// The severity to use if flowOrSeverity is set to Severity
		/// </summary>
		[Input(
		    connectionType = ConnectionType.Override, 
		    backingValue = ShowBackingValue.Always, 
		    typeConstraint = TypeConstraint.Strict
		)]
		public float severity;

		public override global::Pulse.CDM.SEAction Action( float[] args )
		{
			// Reads args by position: index 0 is the flow rate and index 1 the severity, in the
			// order Main builds the array.
			global::Pulse.CDM.SEHemorrhage retVal = new global::Pulse.CDM.SEHemorrhage();
			retVal.SetType(type);
			if(type == eHemorrhage_Type.External) {
				// The compartment is sent as the enum member's name, so the names must match Pulse
				// compartment names.
				retVal.SetCompartment(externalCompartment.ToString());
			} else {
				retVal.SetCompartment(internalCompartment.ToString());
			}
			
			if(flowOrSeverity == TelraFenFlowOrSeverity.Flow) {
				// Only one of rate or severity is set; the other stays unset on the action.
				retVal.GetFlowRate().SetValue(args[0], RateUnits());
			} else {
				retVal.GetSeverity().SetValue(args[1]);
			}
			return retVal;			
			
		}

		public override void Main()
		{

			// A connected port overrides the value typed into the panel; with no connection the
			// stored field value is used.
			NodePort connectedPort = GetInputPort("rate").Connection; 
			if (connectedPort != null)
			{
				// The value read from the port is written back into the field, so it stays in the
				// field after this run.
				rate = GetInputValue<float>("rate", .0f);
			}

			connectedPort = GetInputPort("severity").Connection; 
			if (connectedPort != null)
			{
				severity = GetInputValue<float>("severity", .0f);
			}

			// With no patient assigned, nothing is applied and no error is raised.
			if(this.patient != null) {
				this.patient.ApplyAction(this, new float[] {rate, severity});
			}

		}
		public VolumePerTimeUnit RateUnits()
		{
			switch(rateUnits) {
			case TelraFenVolumePerTimeUnit.L_Per_s:
				return VolumePerTimeUnit.L_Per_s;
			case TelraFenVolumePerTimeUnit.mL_Per_s:
				return VolumePerTimeUnit.mL_Per_s;
			case TelraFenVolumePerTimeUnit.L_Per_min:
				return VolumePerTimeUnit.L_Per_min;
			case TelraFenVolumePerTimeUnit.m3_Per_s:
				return VolumePerTimeUnit.m3_Per_s;
			case TelraFenVolumePerTimeUnit.mL_Per_min:
				return VolumePerTimeUnit.mL_Per_min;
			case TelraFenVolumePerTimeUnit.mL_Per_day:
				return VolumePerTimeUnit.mL_Per_day;
			default:
				// Returns null for any member not listed, so a new TelraFenVolumePerTimeUnit member
				// needs a case here.
				return null;
			};
		}		
	};
	

	/// <summary>
	/// Custom Inspector for TelraFen_PulseHemorrageNode
	/// </summary>
	[CustomNodeEditor( typeof( TelraFen_PulseHemorrageNode ) )]
	public class TelraFen_PulseHemorrageNodeEditor : TelraFen_UpdatableNodeEditor
	{
		public override void OnBodyGUI()
		{
			base.OnBodyGUI();
			serializedObject.Update();			
			TelraFen_PulseHemorrageNode node = (this.target as TelraFen_PulseHemorrageNode);

			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("patient"), true );
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("type"), true );
			// The panel follows the same choices as Action, showing only the compartment and the
			// amount field that Action will use.
			if(node.type == eHemorrhage_Type.External) {
				NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("externalCompartment"), true );
			} else {
				NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("internalCompartment"), true );
			}
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("flowOrSeverity"), true );
			if(node.flowOrSeverity == TelraFenFlowOrSeverity.Flow) {
				NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("rate"), true );
				NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("rateUnits"), true );
			}
			else {
				NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("severity"), true );
			}
			
			serializedObject.ApplyModifiedProperties();
		}

	};
}
