/*
 * Lets a flow graph start an airway obstruction on a Pulse patient. Main takes the severity from a
 * connected input, or else from the inspector value, and passes it to the patient as a one-element
 * array. Action turns args[0] into an SEAirwayObstruction. The editor draws only the patient and
 * severity fields.
 */
using UnityEngine;
using System;

using XNode;
using XNodeEditor;

using Pulse.CDM;



using Caffeine.Flow.Nodes.Actions;

namespace Caffeine.Flow.Nodes.Pulse {
	/// <summary>
	/// Applies an AirwayObstruction Action to the Pulse Patient with a given severity. 
	/// </summary>
	[CreateNodeMenu("Flow/Pulse/Actions/Pulse Start Airway Obstruction")]
	public class TelraFen_PulseStartAirwayObstructionNode : TelraFen_PulseActionNode {

		/// <summary>
		/// Severity of the obstruction from 0 - 1. 
		/// </summary>
		[Input(
		    connectionType = ConnectionType.Override, 
		    backingValue = ShowBackingValue.Always, 
		    typeConstraint = TypeConstraint.Strict
		)]
		public float severity;

		public override global::Pulse.CDM.SEAction Action( float[] args )
		{
			global::Pulse.CDM.SEAirwayObstruction retVal = new global::Pulse.CDM.SEAirwayObstruction();
			// Severity is read from args, not from the field, so it comes from whatever array Main
			// passed. Index 0 must stay severity.
			retVal.GetSeverity().SetValue(args[0]);
			return retVal;			
		}

		public override void Main()
		{
			// A connected port overrides the inspector value. With no connection, the serialized
			// severity is used as it is.
			NodePort connectedPort = GetInputPort("severity").Connection; 
			if (connectedPort != null)
			{
				severity = GetInputValue<float>("severity", .0f);
			}
			
			this.patient.ApplyAction(this, new float[] {severity});
		}

	}
	
	/// <summary>
	/// Custom Inspector for TelraFen_PulseStartAirwayObstructionNode
	/// </summary>
	[CustomNodeEditor( typeof( TelraFen_PulseStartAirwayObstructionNode ) )]
	public class TelraFen_PulseStartAirwayObstructionNodeEditor : TelraFen_UpdatableNodeEditor
	{
		public override void OnBodyGUI()
		{
			base.OnBodyGUI();
			serializedObject.Update();
			
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("patient"), true );
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("severity"), true );
			
			serializedObject.ApplyModifiedProperties();
		}

	};
	
}
