/*
 * Moves the connected Transform by three float offsets along its own axes each time Main runs, as
 * Translate does without a Space argument. Connected ports replace their fields first, so one
 * offset can come from the graph while the others stay as typed.
 */
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Transform/Transform Translate (x, y, z)")]
    public class TelraFen_TransformTranslateNode_v3 : TelraFen_UpdatableNode
    {
		[Input(backingValue = ShowBackingValue.Never)] public Transform transform;
		[Input(backingValue = ShowBackingValue.Unconnected)] public float x;
		[Input(backingValue = ShowBackingValue.Unconnected)] public float y;
		[Input(backingValue = ShowBackingValue.Unconnected)] public float z;
		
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
				transform = GetInputValue<Transform>("transform");
			}
			if (transform != null)
			{
				// Offsets (0,0,1) move the Transform one unit along its own forward axis.
				transform.Translate(x, y, z);
			}
		}
    }
}
