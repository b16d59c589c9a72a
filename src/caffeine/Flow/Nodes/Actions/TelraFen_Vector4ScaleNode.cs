/*
 * Graph node that outputs Vector4.Scale(a, b), the component-wise product. It is recomputed on
 * every request through a cached delegate.
 */
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Actions {

    [CreateNodeMenu("Flow/Actions/Vector4/Vector4 Scale (a, b)")]
    public class TelraFen_Vector4ScaleNode : TelraFen_Node {
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public Vector4 a;
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public Vector4 b;
        [Output] public Vector4 Value;

        /// <summary>
        /// fieldName is ignored, and one Func is built once and returned for every request.
        /// </summary>
        public override System.Delegate GetDelegate(string fieldName){
            if(OutputValue == null)OutputValue = GetValue;
            return OutputValue;
        }

        public System.Func<Vector4> OutputValue;
        public Vector4 GetValue(){
            Main();
            return Value;
        }
        
        public void Main() {
            // Connected ports overwrite the stored a and b, while unconnected ones keep the values
            // typed into the node.
            if(GetInputPort("a").Connection != null){
                a = GetInputValue<Vector4>("a");
            }
            if(GetInputPort("b").Connection != null){
                b = GetInputValue<Vector4>("b");
            }
            // Example: (1,2,3,4) scaled by (2,0,1,-1) multiplies each pair of components and gives
            // (2,0,3,-4).
            Value = Vector4.Scale(a, b);
        }

    }
}
