/*
 * Lets a flow graph clear an airway obstruction on a Pulse patient. Main passes an empty argument
 * array, and Action ignores args and builds an SEAirwayObstruction with severity 0.
 */
using UnityEngine;
using System;

using XNode;
using XNodeEditor;

using Pulse.CDM;



using Caffeine.Flow.Nodes.Actions;

namespace Caffeine.Flow.Nodes.Pulse {
	/// <summary>
	/// Applies an Zero severity AirwayObstruction Action to the Pulse Patient.
	/// </summary>
	[CreateNodeMenu("Flow/Pulse/Actions/Pulse Stop Airway Obstruction")]
	public class TelraFen_PulseStopAirwayObstructionNode : TelraFen_PulseActionNode {
		
		[Input(
		    connectionType = ConnectionType.Override, 
		    backingValue = ShowBackingValue.Always, 
		    typeConstraint = TypeConstraint.Strict
		)]		
		public float severity;
		
		public override global::Pulse.CDM.SEAction Action( float[] args )
		{
			global::Pulse.CDM.SEAirwayObstruction retVal = new global::Pulse.CDM.SEAirwayObstruction();
			// Severity is fixed at 0, whatever the severity field or any connected input holds, so
			// Main needs to pass no arguments.
			retVal.GetSeverity().SetValue(0);
			return retVal;			
		}
		
		public override void Main()
		{
			// An empty array is enough because Action reads no element of args.
			this.patient.ApplyAction(this, new float[] {});
		}
		
	}
	
	/// <summary>
	/// Custom Inspector for TelraFen_PulseStopAirwayObstructionNode
	/// </summary>
	[CustomNodeEditor( typeof( TelraFen_PulseStopAirwayObstructionNode ) )]
	public class TelraFen_PulseStopAirwayObstructionNodeEditor : TelraFen_UpdatableNodeEditor
	{
		public override void OnBodyGUI()
		{
			base.OnBodyGUI();
			serializedObject.Update();
			
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("patient"), true );
			
			serializedObject.ApplyModifiedProperties();
		}
		
	};
	
}
