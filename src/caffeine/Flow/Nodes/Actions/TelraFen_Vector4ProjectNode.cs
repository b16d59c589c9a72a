/*
 * Graph node that outputs Vector4.Project(a, b), the projection of a onto b. The result is
 * recomputed on every request through a cached delegate.
 */
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Actions {

    [CreateNodeMenu("Flow/Actions/Vector4/Vector4 Project (a, b)")]
    public class TelraFen_Vector4ProjectNode : TelraFen_Node {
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
            // Example: a = (2,3,0,0) and b = (1,0,0,0) give a·b = 2 over b·b = 1, so Value =
            // (2,0,0,0).
            Value = Vector4.Project(a, b);
        }

    }
}
