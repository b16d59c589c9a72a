/*
 * Moves the connected Transform by three separate float offsets each time Main runs, in local or
 * world axes as relativeTo selects. Connected ports overwrite their fields first; unconnected ones
 * use the values typed into the node.
 */
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Transform/Transform Translate (x, y, z, relativeTo)")]
    public class TelraFen_TransformTranslateNode_v2 : TelraFen_UpdatableNode
    {
		[Input(backingValue = ShowBackingValue.Never)] public Transform transform;
		[Input(backingValue = ShowBackingValue.Unconnected)] public float x;
		[Input(backingValue = ShowBackingValue.Unconnected)] public float y;
		[Input(backingValue = ShowBackingValue.Unconnected)] public float z;
		[NodeEnum]public Space relativeTo;
		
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
			// Without a Transform nothing moves.
			if (transform != null)
			{
				// With relativeTo World, offsets (0,1,0) lift the Transform one unit straight up
				// whatever its rotation.
				transform.Translate(x, y, z, relativeTo);
			}
		}
    }
}
