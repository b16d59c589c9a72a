/*
 * Computes the unsigned angle in degrees between two 2D vectors and serves it on the Value output.
 * Each read of the delegate or GetValue pulls connected inputs into from and to and recomputes
 * Value.
 */
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    /// <summary>
    /// This node derives from TelraFen_Node, and its Main is not an override, so it runs only when
    /// GetValue is read.
    /// </summary>
    [CreateNodeMenu("Flow/Actions/Vector2/Vector2 Angle (from, to)")]
    public class TelraFen_Vector2AngleNode : TelraFen_Node
    {
		[Input(backingValue = ShowBackingValue.Unconnected)] public Vector2 from;
		[Input(backingValue = ShowBackingValue.Unconnected)] public Vector2 to;
		[Output] public float Value;
		public System.Func<float> OutputValue;
		
		
		
		/// <summary>
		/// The same cached delegate serves every fieldName.
		/// </summary>
		public override System.Delegate GetDelegate(string fieldName)
    	{
        	if(OutputValue == null)
                OutputValue = GetValue;
            return OutputValue;
        }
        
        public float GetValue() {
			Main();
			return Value;
        } 

		public void Main ()
		{
			NodePort inputPortfrom = GetInputPort("from");
			if(inputPortfrom.Connection != null)
			{
				from = GetInputValue<Vector2>("from");
			}
			NodePort inputPortto = GetInputPort("to");
			if(inputPortto.Connection != null)
			{
				to = GetInputValue<Vector2>("to");
			}
			// The result lies between 0 and 180 whatever the turning direction: from (1,0) and to
			// (0,-1) give 90, not -90.
			Value = Vector2.Angle(from, to);
		}
    }
}
