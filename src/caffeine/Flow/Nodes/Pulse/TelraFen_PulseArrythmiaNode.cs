/*
 * A flow action node that builds an arrhythmia with the chosen heart rhythm. Main passes this node
 * to the patient's ApplyAction with an empty argument array. Action ignores its arguments.
 */
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Pulse
{
    [CreateNodeMenu("Flow/Pulse/Actions/Pulse Arrythmia")]
    public class TelraFen_PulseArrythmiaNode : TelraFen_PulseActionNode
    {
        [NodeEnum]
        public global::Pulse.CDM.eHeartRhythm rythm;
        
        public override global::Pulse.CDM.SEAction Action(float[] args)
        {
            var action = new global::Pulse.CDM.SEArrhythmia();
            action.SetRhythm(rythm);
            return action;
        }

        public override void Main()
        {
            // If no patient is set, Main does nothing.
            if (patient != null)
            {
                patient.ApplyAction(this, new float[0]);
            }
        }
    }
}
