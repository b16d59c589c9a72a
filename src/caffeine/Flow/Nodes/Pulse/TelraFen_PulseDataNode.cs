/*
 * Outputs one value from a patient's Pulse data: the newest entry of the valuesTable row picked by
 * dataFieldIndex, scaled by multiplier. With no patient, no source or an empty row, it gives 0.
 * The index is chosen in the node's editor.
 */
using System;
using UnityEngine;
using XNode;
using Caffeine.Flow.Graphs;
using Caffeine.Pulse;
using Pulse.CDM;

namespace Caffeine.Flow.Nodes.Pulse
{
    [Node.CreateNodeMenu("Flow/Pulse/Pulse Data")]
    public class TelraFen_PulseDataNode : TelraFen_Node
    {
        public TelraFen_PulsePatient patient;

        [HideInInspector]
        public int dataFieldIndex;

        public float multiplier = 1;

        [Output] public float value = 0;

        public Func<float> OutputValue;
        public override Delegate GetDelegate(string fieldName)
        {
            if (OutputValue == null) OutputValue = GetValue;
            return OutputValue;
        }
        public float GetValue()
        {
            if (patient == null || patient.source == null) return 0;
            PulseDataSource dataSource = (PulseDataSource)patient.source;
            DoubleList values = dataSource.data.valuesTable[dataFieldIndex];
            if (values.Count > 0)
            {
                int lastIndex = values.Count - 1;
                double value = values.Get(lastIndex);
                // Example: a latest value of 72 with a multiplier of 0.5 returns 36.
                return (float)(value * multiplier);
            }
            return 0;
        }
    }
}
