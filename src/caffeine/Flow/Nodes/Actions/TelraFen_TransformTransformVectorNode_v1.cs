/*
 * Transforms a local vector, given as three floats, by the connected Transform's rotation and
 * scale, and serves it on the value port. Each read of the delegate or GetValue runs Main, which
 * replaces x, y, z and transform with connected values. Without a Transform it falls back to a
 * zero vector.
 */
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Transform/Transform TransformVector (x, y, z)")]
    public class TelraFen_TransformTransformVectorNode_v1 : TelraFen_UpdatableNode
    {
		[Input(backingValue = ShowBackingValue.Never)] public Transform transform;
		[Input(backingValue = ShowBackingValue.Unconnected)] public float x;
		[Input(backingValue = ShowBackingValue.Unconnected)] public float y;
		[Input(backingValue = ShowBackingValue.Unconnected)] public float z;
		[Output] public Vector3 value;
		public System.Func<Vector3> OutputValue;
		
		
		
		/// <summary>
		/// The delegate is built on first request and reused for every fieldName.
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
			NodePort inputPortx = GetInputPort("x");
			if(inputPortx.Connection != null)
			{
				x = GetInputValue<float>("x");
			}
			NodePort inputPorty = GetInputPort("y");
			if(inputPorty.Connection != null)
			{
				y = GetInputValue<float>("y");
			}
			NodePort inputPortz = GetInputPort("z");
			if(inputPortz.Connection != null)
			{
				z = GetInputValue<float>("z");
			}
			NodePort inputPorttransform = GetInputPort("transform");
			if(inputPorttransform.Connection != null)
			{
				// A value read from the port is stored in the field, so it stays there after the
				// port is disconnected.
				transform = GetInputValue<Transform>("transform");
			}
			if (transform != null)
			{
				value = transform.TransformVector(x, y, z);
			}
			else
			{
				value = new Vector3(0, 0, 0);
			}
		}
    }
}
