/*
 * Graph node that outputs the squared length of a, recomputed on every request through a cached
 * delegate.
 */
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Actions {

    [CreateNodeMenu("Flow/Actions/Vector4/Vector4 SqrMagnitude (a)")]
    public class TelraFen_Vector4SqrMagnitudeNode : TelraFen_Node {
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public Vector4 a;
        [Output] public float Value;

        public override System.Delegate GetDelegate(string fieldName){
            if(OutputValue == null)OutputValue = GetValue;
            return OutputValue;
        }

        public System.Func<float> OutputValue;
        public float GetValue(){
            Main();
            return Value;
        }
        
        public void Main() {
            // A connected port overwrites the stored a, and without a connection the typed value
            // is used.
            if(GetInputPort("a").Connection != null){
                a = GetInputValue<Vector4>("a");
            }
            // Sum of squared components with no square root. For example, (1,2,2,0) gives 1+4+4+0
            // = 9.
            Value = Vector4.SqrMagnitude(a);
        }

    }
}
