using UnityEngine;
using XNode;
using XNodeEditor;

using Caffeine.Flow.Nodes.Actions;

namespace Caffeine.Flow.Nodes.Pulse {
	/// <summary>
	/// Resets the PulsePatient to starting conditions.
	/// </summary>	
	[CreateNodeMenu("Flow/Pulse/Actions/Pulse Reset Simulation")]
	public class TelraFen_PulseResetSimulationNode : TelraFen_UpdatableNode {

		/// <summary>
		/// Reference to the Pulse Patient
		/// </summary>
		public Caffeine.Pulse.TelraFen_PulsePatient patient;
		
		public override void Main()
		{
			// Unlike the action nodes, this one does not check for a missing patient before
			// calling it.
			patient.ResetSimulation();
		}

	};

	/// <summary>
	/// Custom Inspector for TelraFen_PulseResetSimulationNode
	/// </summary>
	[CustomNodeEditor( typeof( TelraFen_PulseResetSimulationNode ) )]
	public class TelraFen_PulseResetSimulationNodeEditor : TelraFen_UpdatableNodeEditor
	{
		public override void OnBodyGUI()
		{
			base.OnBodyGUI();
			serializedObject.Update();
			
			// Only the patient field is drawn, since a reset takes no settings.
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("patient"), true );
			
			serializedObject.ApplyModifiedProperties();
		}
	};
}
