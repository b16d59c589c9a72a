using UnityEngine;
using System;

using XNode;
using XNodeEditor;

using Pulse.CDM;

using Caffeine.Flow.Nodes.Actions;

namespace Caffeine.Flow.Nodes.Pulse {
	/// <summary>
	/// Applies an Arrythmia Action to the Pulse Patient
	/// </summary>
	[CreateNodeMenu("Flow/Pulse/Actions/Pulse Arrhythmia")]
	public class TelraFen_PulseArrythmiaNode : TelraFen_PulseActionNode {



		/// <summary>
		/// Known Arrhythmia Types from Pulse.
		/// </summary>
		[NodeEnum]
		public TelraFenCardiacArrest_Rhythm rythm;




		
		public override global::Pulse.CDM.SEAction Action( float[] args )
		{
			// This node has no numeric inputs, so args is not read.
			global::Pulse.CDM.SEArrhythmia retVal = new global::Pulse.CDM.SEArrhythmia();
			// The enum member's name is passed as text, so each TelraFenCardiacArrest_Rhythm name
			// must match a rhythm name Pulse recognises; renaming a member changes what is sent.
			retVal.SetRhythm( global::Pulse.CDM.Enum.ConvertStringToCardiacArrest_Rhythm(
				rythm.ToString() ));
			return retVal;			
		}
		
	};
	

	/// <summary>
	/// Custom Inspector for TelraFen_PulseArrythmiaNode
	/// </summary>
	[CustomNodeEditor( typeof( TelraFen_PulseArrythmiaNode ) )]
	public class TelraFen_PulseArrythmiaNodeEditor : TelraFen_UpdatableNodeEditor
	{
		public override void OnBodyGUI()
		{
			// The base panel is drawn first, then only the patient and rhythm fields below it.
			base.OnBodyGUI();
			serializedObject.Update();
			
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("patient"), true );
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("rythm"), true );
			
			serializedObject.ApplyModifiedProperties();
		}

	};
}
