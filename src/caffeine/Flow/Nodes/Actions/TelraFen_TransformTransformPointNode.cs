/*
 * Converts a local point into world space through the connected Transform and serves the result on
 * the value port. Each read of the delegate or GetValue runs Main, which refreshes connected
 * inputs and recomputes value.
 */
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Transform/Transform TransformPoint (position)")]
    public class TelraFen_TransformTransformPointNode : TelraFen_UpdatableNode
    {
		[Input(backingValue = ShowBackingValue.Never)] public Transform transform;
		[Input(backingValue = ShowBackingValue.Unconnected)] public Vector3 nPosition;
		[Output] public Vector3 value;
		public System.Func<Vector3> OutputValue;
		
		
		
		/// <summary>
		/// The delegate is created once and reused for every fieldName, because value is the only
		/// output.
		/// </summary>
		public override System.Delegate GetDelegate(string fieldName)
    	{
        	if(OutputValue == null)
                OutputValue = GetValue;
            return OutputValue;
        }
        
        public Vector3 GetValue() {
			Main();
			return value;
        } 

		public override void Main ()
		{
			NodePort inputPortnPosition = GetInputPort("nPosition");
			if(inputPortnPosition.Connection != null)
			{
				nPosition = GetInputValue<Vector3>("nPosition");
			}
			NodePort inputPorttransform = GetInputPort("transform");
			if(inputPorttransform.Connection != null)
			{
				transform = GetInputValue<Transform>("transform");
			}
			if (transform != null)
			{
				// With position (1,0,0), no rotation and scale 2, the point (1,1,1) becomes
				// (3,2,2).
				value = transform.TransformPoint(nPosition);
			}
			else
			{
				value = new Vector3(0, 0, 0);
			}
		}
    }
}
