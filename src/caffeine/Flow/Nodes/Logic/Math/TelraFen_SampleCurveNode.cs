/*
 * Flow-graph math node that evaluates an AnimationCurve at an input value and exposes the result
 * through one output port.
 */
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Logic.Math
{
    [CreateNodeMenu("Flow/Math/Sample Curve")]
    public class TelraFen_SampleCurveNode : TelraFen_Node
    {
        public AnimationCurve curve;

        [Input(ShowBackingValue.Unconnected, ConnectionType.Override)]
        public float sampleValue;

        [Output(ShowBackingValue.Never, ConnectionType.Multiple)]
        public float output;

        private System.Func<float> OutputFunc;

        public override System.Delegate GetDelegate(string fieldName)
        {
            // Output is wrapped once and cached, so every field name receives the same delegate.
            return OutputFunc ??= Output;
        }
    
        public float Output()
        {
            NodePort rPort = GetInputPort("sampleValue");
            if (rPort.Connection != null)
            {
                // A connected value is written back into sampleValue; when unconnected, the
                // inspector value is sampled.
                sampleValue = GetInputValue<float>("sampleValue", default);
            }
            return curve.Evaluate(sampleValue);
        }
    }
}
