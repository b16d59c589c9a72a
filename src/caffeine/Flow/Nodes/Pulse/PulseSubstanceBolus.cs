using UnityEngine;
using System;

using XNode;
using XNodeEditor;

using Pulse.CDM;

using Caffeine.Flow.Nodes.Actions;

namespace Caffeine.Flow.Nodes.Pulse {
	/// <summary>
	/// Applies a substance bolus at a given concentration and amount to the Pulse Patient
	/// </summary>
	[CreateNodeMenu("Flow/Pulse/Actions/Pulse Substance Bolus")]
	public class TelraFen_PulseSubstanceBolusNode : TelraFen_PulseActionNode {

		/// <summary>
		/// Whether or not to use the Name property to specify a custom substance.
		/// </summary>
		public bool CustomSubstance = false;
		/// <summary>
		/// The name of the custom substance to use.
		/// </summary>
		public string Name;
		
		/// <summary>
		/// The IVSubstance to deliver
		/// </summary>
		[NodeEnum]
		public Substance substance;
		


		/// <summary>
		/// The unit to express the concentration in.
		/// </summary>
		[NodeEnum]
		public TelraFenMassPerVolumeUnit concentrationUnits;
		
		/// <summary>
		/// The unit to express the dose volume in.
		/// </summary>
		[NodeEnum]
		public TelraFenVolumeUnits doseVolumeUnits;

		
		/// <summary>
		/// The route to administer the substance.
		/// </summary>
		[NodeEnum]
		public eSubstanceAdministration_Route route;

		/// <summary>
		/// The Concentration to apply the bolus at.
		/// </summary>
		[Input(
		    connectionType = ConnectionType.Override, 
		    backingValue = ShowBackingValue.Always, 
		    typeConstraint = TypeConstraint.Strict
		)]
		public float concentration;
		
		/// <summary>
		/// The Dose to apply the bolus at.
		/// </summary>
		[Input(
		    connectionType = ConnectionType.Override, 
		    backingValue = ShowBackingValue.Always, 
		    typeConstraint = TypeConstraint.Strict
		)]
		public float dose;
		
		public override global::Pulse.CDM.SEAction Action( float[] args )
		{
			global::Pulse.CDM.SESubstanceBolus retVal = new global::Pulse.CDM.SESubstanceBolus();
			// When CustomSubstance is set, the typed Name is sent as given; otherwise the enum
			// member's name is sent, which must match a Pulse substance name.
			if(this.CustomSubstance) {
				retVal.SetSubstance(Name);
			} 
			else {
				retVal.SetSubstance(substance.ToString());
			}
			
			// Index 0 is the concentration and index 1 the dose, matching the order Main builds
			// the array.
			retVal.GetConcentration().SetValue(args[0], ConcentrationUnits());
			// A null unit results when doseVolumeUnits is not listed in DoseVolumeUnits.
			retVal.GetDose().SetValue(args[1], DoseVolumeUnits());
			retVal.SetAdminRoute(route);
			
			return retVal;			
			
		}

		public override void Main()
		{
			// Each connected port replaces its field value before the action is built; unconnected
			// ports keep the typed value.
			NodePort connectedPort = GetInputPort("concentration").Connection; 
			if (connectedPort != null)
			{
				concentration = GetInputValue<float>("concentration", .0f);
			}

			connectedPort = GetInputPort("dose").Connection; 
			if (connectedPort != null)
			{
				dose = GetInputValue<float>("dose", .0f);
			}		

			// Nothing is applied when no patient is assigned.
			if(this.patient != null) {
				this.patient.ApplyAction(this, new float[] {concentration, dose});
			}

		}
		/// <summary>
		/// Maps the node's own unit enum to the Pulse unit one case at a time; the names must be
		/// kept in step with both enums.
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
				// An unlisted member gives null, which is then passed on with the concentration.
				return null;
			};
		}
		
		/// <summary>
		/// Same mapping rule as ConcentrationUnits: any new TelraFenVolumeUnits member needs its own
		/// case.
		/// </summary>
		public VolumeUnit DoseVolumeUnits()
		{
			switch(doseVolumeUnits) {
			case TelraFenVolumeUnits.L:
				return VolumeUnit.L;
			case TelraFenVolumeUnits.mL:
				return VolumeUnit.mL;
			case TelraFenVolumeUnits.uL:
				return VolumeUnit.uL;
			case TelraFenVolumeUnits.dL:
				return VolumeUnit.dL;
			case TelraFenVolumeUnits.m3:
				return VolumeUnit.m3;
			default:
				return null;
			};
		}		
	};
	
	/// <summary>
	/// Custom Inspector for TelraFen_PulseSubstanceBolusNode
	/// </summary>
	[CustomNodeEditor( typeof( TelraFen_PulseSubstanceBolusNode ) )]
	public class TelraFen_PulseSubstanceBolusNodeEditor : TelraFen_UpdatableNodeEditor
	{

		public override void OnBodyGUI()
		{
			base.OnBodyGUI();
			serializedObject.Update();	
			
			TelraFen_PulseSubstanceBolusNode node = (this.target as TelraFen_PulseSubstanceBolusNode);
			
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("patient"), true );
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("CustomSubstance"), true );
			// Shows either the name box or the substance list, matching the choice Action makes.
			if(node.CustomSubstance) {
				NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Name"), true );
			}
			else {
				NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("substance"), true );
			}
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("route"), true );

			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("dose"), true );
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("doseVolumeUnits"), true );
			
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("concentration"), true );
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("concentrationUnits"), true );
			
			serializedObject.ApplyModifiedProperties();
		}

	};
	
}
