/*
 * Converts a local point, given as three separate floats, into world space through the connected
 * Transform and serves it on the value port. Each read of the delegate or GetValue runs Main. Main
 * overwrites x, y, z and transform with any connected input, then calls TransformPoint, or stores
 * a zero vector when no Transform is available.
 */
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Transform/Transform TransformPoint (x, y, z)")]
    public class TelraFen_TransformTransformPointNode_v1 : TelraFen_UpdatableNode
    {
		[Input(backingValue = ShowBackingValue.Never)] public Transform transform;
		[Input(backingValue = ShowBackingValue.Unconnected)] public float x;
		[Input(backingValue = ShowBackingValue.Unconnected)] public float y;
		[Input(backingValue = ShowBackingValue.Unconnected)] public float z;
		[Output] public Vector3 value;
		public System.Func<Vector3> OutputValue;
		
		
		
		/// <summary>
		/// One cached delegate is returned whatever fieldName is asked for.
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
			// An unconnected port leaves the field untouched, so the value typed into the node is
			// used.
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
				transform = GetInputValue<Transform>("transform");
			}
			if (transform != null)
			{
				value = transform.TransformPoint(x, y, z);
			}
			else
			{
				value = new Vector3(0, 0, 0);
			}
		}
    }
}
