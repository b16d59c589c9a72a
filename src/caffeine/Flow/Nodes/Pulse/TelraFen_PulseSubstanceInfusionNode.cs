using UnityEngine;
using System;

using XNode;
using XNodeEditor;

using Pulse.CDM;

using Caffeine.Flow.Nodes.Actions;

namespace Caffeine.Flow.Nodes.Pulse {
	/// <summary>
	/// Applies a  SubstanceInfusion Action to the Pulse Patient
	/// </summary>
	[CreateNodeMenu("Flow/Pulse/Actions/Pulse Substance Infusion")]
	public class TelraFen_PulseSubstanceInfusionNode : TelraFen_PulseActionNode {

		/// <summary>
		/// Whether or not to use the Name property to specify a custom substance.
		/// </summary>
		public bool CustomSubstance = false;
		/// <summary>
		/// The name of the custom substance to use.
		/// </summary>
		public string Name;
		
		/// <summary>
		/// The substance to deliver
		/// </summary>
		[NodeEnum]
		public Substance substance;
		
		/// <summary>
		/// The unit to express the concentration in.
		/// </summary>
		[NodeEnum]
		public TelraFenMassPerVolumeUnit concentrationUnits;
		/// <summary>
		/// The unit to express the rate in.
		/// </summary>
		[NodeEnum]
		public TelraFenVolumePerTimeUnit rateUnits;
		
		/// <summary>
		/// The concentration at which to deliver the substance
		/// </summary>
		[Input(
		    connectionType = ConnectionType.Override, 
		    backingValue = ShowBackingValue.Always, 
		    typeConstraint = TypeConstraint.Strict
		)]
		public float concentration;
		
		/// <summary>
		/// The rate at which to deliver the substance.
		/// </summary>
		[Input(
		    connectionType = ConnectionType.Override, 
		    backingValue = ShowBackingValue.Always, 
		    typeConstraint = TypeConstraint.Strict
		)]
		public float rate;
		
		public override global::Pulse.CDM.SEAction Action( float[] args )
		{
			global::Pulse.CDM.SESubstanceInfusion retVal = new global::Pulse.CDM.SESubstanceInfusion();
			// A custom Name is sent as typed; otherwise the enum member's name is sent and must
			// match a Pulse substance name.
			if(this.CustomSubstance) {
				retVal.SetSubstance(Name);
			} 
			else {
				retVal.SetSubstance(substance.ToString());
			}
			
			// Index 0 is the concentration and index 1 the rate, matching the order Main builds
			// the array.
			retVal.GetConcentration().SetValue(args[0], ConcentrationUnits());
			retVal.GetRate().SetValue(args[1], RateUnits());
			return retVal;			
			
		}
		
		public override void Main()
		{
			// Connected ports override the typed values and leave the read values stored in the
			// fields.
			NodePort connectedPort = GetInputPort("concentration").Connection; 
			if (connectedPort != null)
			{
				concentration = GetInputValue<float>("concentration", .0f);
			}
			
			connectedPort = GetInputPort("rate").Connection; 
			if (connectedPort != null)
			{
				rate = GetInputValue<float>("rate", .0f);
			}					
			
			// No action is applied when the patient is unset.
			if(this.patient != null) {
				this.patient.ApplyAction(this, new float[] {concentration, rate});
			}
			
		}
		
		/// <summary>
		/// Each TelraFenMassPerVolumeUnit member must have a case here, or null is returned.
		/// </summary>
		public MassPerVolumeUnit ConcentrationUnits()
		{
			switch(concentrationUnits) {
			case TelraFenMassPerVolumeUnit.g_Per_dL:
				return MassPerVolumeUnit.g_Per_dL;
			case TelraFenMassPerVolumeUnit.g_Per_cm3:
				return MassPerVolumeUnit.g_Per_cm3;
			case TelraFenMassPerVolumeUnit.g_Per_m3:
				return MassPerVolumeUnit.g_Per_m3;
			case TelraFenMassPerVolumeUnit.ug_Per_mL:
				return MassPerVolumeUnit.ug_Per_mL;
			case TelraFenMassPerVolumeUnit.mg_Per_m3:
				return MassPerVolumeUnit.mg_Per_m3;
			case TelraFenMassPerVolumeUnit.kg_Per_m3:
				return MassPerVolumeUnit.kg_Per_m3;
			case TelraFenMassPerVolumeUnit.ug_Per_L:
				return MassPerVolumeUnit.ug_Per_L;
			case TelraFenMassPerVolumeUnit.g_Per_L:
				return MassPerVolumeUnit.g_Per_L;
			case TelraFenMassPerVolumeUnit.g_Per_mL:
				return MassPerVolumeUnit.g_Per_mL;
			case TelraFenMassPerVolumeUnit.mg_Per_mL:
				return MassPerVolumeUnit.mg_Per_mL;
			case TelraFenMassPerVolumeUnit.mg_Per_L:
				return MassPerVolumeUnit.mg_Per_L;
			case TelraFenMassPerVolumeUnit.mg_Per_dL:
				return MassPerVolumeUnit.mg_Per_dL;
			case TelraFenMassPerVolumeUnit.kg_Per_mL:
				return MassPerVolumeUnit.kg_Per_mL;
			case TelraFenMassPerVolumeUnit.kg_Per_L:
				return MassPerVolumeUnit.kg_Per_L;
			default:
				return null;
			};
		}
		
		/// <summary>
		/// Each TelraFenVolumePerTimeUnit member must have a case here, or null is returned.
		/// </summary>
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
				return null;
			};
		}		
	};
}
