using UnityEngine;
using System;

using XNode;
using XNodeEditor;

using Pulse.CDM;

using Caffeine.Flow.Nodes.Actions;

namespace Caffeine.Flow.Nodes.Pulse {
	/// <summary>
	/// Applies a SubstanceCompoundInfusion Action to the Pulse Patient
	/// </summary>
	[CreateNodeMenu("Flow/Pulse/Actions/Pulse Substance Compound Infusion")]
	public class TelraFen_PulseSubstanceCompoundInfusionNode : TelraFen_PulseActionNode {

		/// <summary>
		/// Whether or not to use the Name property to specify a custom compound.
		/// </summary>
		public bool CustomCompound = false;
		/// <summary>
		/// The name of the custom compound to use.
		/// </summary>
		public string Name;
		
		/// <summary>
		/// The compound substance to deliver.
		/// </summary>
		[NodeEnum]
		public CompoundSubstance substance;
		
		/// <summary>
		/// The unit to express the bag volume in.
		/// </summary>
		[NodeEnum]
		public TelraFenVolumeUnits bagVolumeUnits;
		
		/// <summary>
		/// The unit to express the rate in.
		/// </summary>
		[NodeEnum]
		public TelraFenVolumePerTimeUnit rateUnits;
		
		/// <summary>
		/// The amount of substance to deliver
		/// </summary>
		[Input(
		    connectionType = ConnectionType.Override, 
		    backingValue = ShowBackingValue.Always, 
		    typeConstraint = TypeConstraint.Strict
		)]
		public float bagVolume;
		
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
			global::Pulse.CDM.SESubstanceCompoundInfusion retVal = new global::Pulse.CDM.SESubstanceCompoundInfusion();
			// A custom Name is sent unchanged; otherwise the compound enum member's name must
			// match a Pulse compound name.
			if(this.CustomCompound) {
				retVal.SetSubstanceCompound(Name);
			} 
			else {
				retVal.SetSubstanceCompound(substance.ToString());
			}

			// Index 0 is the bag volume and index 1 the rate, in the order Main builds the array;
			// swapping either side swaps the meanings.
			retVal.GetBagVolume().SetValue(args[0], BagVolumeUnits());
			retVal.GetRate().SetValue(args[1], RateUnits());
			return retVal;			
			
		}

		public override void Main()
		{
			// A connected port overrides the typed bag volume and writes the value back into the
			// field.
			NodePort connectedPort = GetInputPort("bagVolume").Connection; 
			if (connectedPort != null)
			{
				bagVolume = GetInputValue<float>("bagVolume", .0f);
			}
			
			connectedPort = GetInputPort("rate").Connection; 
			if (connectedPort != null)
			{
				rate = GetInputValue<float>("rate", .0f);
			}					
			
			// Without a patient the infusion is silently skipped.
			if(this.patient != null) {
				this.patient.ApplyAction(this, new float[] {bagVolume, rate});
			}

		}
		
		/// <summary>
		/// Returns null for any TelraFenVolumeUnits member that has no case here.
		/// </summary>
		public VolumeUnit BagVolumeUnits()
		{
			switch(bagVolumeUnits) {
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
		
		/// <summary>
		/// Returns null for any unlisted rate unit; this mapping is repeated in the other rate
		/// nodes, so changes to the enum must be made in each copy.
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
	
	/// <summary>
	/// Custom Inspector for TelraFen_PulseSubstanceCompoundInfusionNode
	/// </summary>
	[CustomNodeEditor( typeof( TelraFen_PulseSubstanceCompoundInfusionNode ) )]
	public class TelraFen_PulseSubstanceCompoundInfusionNodeEditor : TelraFen_UpdatableNodeEditor
	{
		
		public override void OnBodyGUI()
		{
			base.OnBodyGUI();
			serializedObject.Update();		
			TelraFen_PulseSubstanceCompoundInfusionNode node = (this.target as TelraFen_PulseSubstanceCompoundInfusionNode);
			
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("patient"), true );
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("CustomCompound"), true );
			// The panel shows the name box or the compound list to match what Action sends.
			if(node.CustomCompound) {
				NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Name"), true );
			}
			else {
				NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("substance"), true );
			}
			
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("bagVolume"), true );
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("bagVolumeUnits"), true );
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("rate"), true );
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("rateUnits"), true );
			
			serializedObject.ApplyModifiedProperties();
		}
		
	};
	
}
