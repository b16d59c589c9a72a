/*
 * Outputs the share of a Paintable that is painted in the selected channel, computed on each read
 * through GetValue. With no paintable assigned, it gives 0. The delegate is created on the first
 * request and shared by any field name.
 */
using System;
using XNode;
using Caffeine.Flow.Graphs;
using Caffeine.Flow.Nodes.Actions;
using Caffeine.Runtime.Paint;
using UnityEngine;

namespace Caffeine.Flow.Nodes.Paint
{
    [Node.CreateNodeMenu("Flow/Paint/Percentage Painted")]
    public class TelraFen_PaintPercentage : TelraFen_Node

    {
        public Paintable paintable;

        [NodeEnum]
        public ChannelType channel;

        [Output] public float percentage;

        public Func<float> OutputValue;
        public override Delegate GetDelegate(string fieldName)
        {
            if (OutputValue == null) OutputValue = GetValue;
            return OutputValue;
        }
        public float GetValue()
        {
            if (paintable != null)
            {
                return paintable.PercentagePainted(channel);
            }
            return 0;
        }
    }
}
