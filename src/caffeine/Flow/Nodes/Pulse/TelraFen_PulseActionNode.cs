/*
 * Abstract base for Pulse action nodes: each holds a patient and builds an SEAction from a list of
 * float arguments.
 */
using XNode;
using Caffeine.Flow.Graphs;
using Caffeine.Flow.Nodes.Actions;
using Caffeine.Pulse;
using UnityEngine;


namespace Caffeine.Flow.Nodes.Pulse
{
    using global::Pulse.CDM;


	[Node.CreateNodeMenu("")]
	public abstract class TelraFen_PulseActionNode : TelraFen_UpdatableNode
	{
		public TelraFen_PulsePatient patient;

		public abstract SEAction Action(params float[] args);
    }
}
