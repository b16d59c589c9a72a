/*
 * Converts a local vector to world space through the connected Transform and serves it on the
 * value port. Each read of the delegate or GetValue runs Main, which pulls connected inputs and
 * recomputes value.
 */
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Transform/Transform TransformVector (vector)")]
    public class TelraFen_TransformTransformVectorNode : TelraFen_UpdatableNode
    {
		[Input(backingValue = ShowBackingValue.Never)] public Transform transform;
		[Input(backingValue = ShowBackingValue.Unconnected)] public Vector3 vector;
		[Output] public Vector3 value;
		public System.Func<Vector3> OutputValue;
		
		
		
		/// <summary>
		/// The same delegate instance is returned for every fieldName.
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
			NodePort inputPortvector = GetInputPort("vector");
			if(inputPortvector.Connection != null)
			{
				vector = GetInputValue<Vector3>("vector");
			}
			NodePort inputPorttransform = GetInputPort("transform");
			if(inputPorttransform.Connection != null)
			{
				transform = GetInputValue<Transform>("transform");
			}
			if (transform != null)
			{
				// TransformVector applies rotation and scale but not position: scale 2 with no
				// rotation turns (1,1,1) into (2,2,2) wherever the Transform sits.
				value = transform.TransformVector(vector);
			}
			else
			{
				// The zero vector used without a Transform looks the same as a real zero result.
				value = new Vector3(0, 0, 0);
			}
		}
    }
}
