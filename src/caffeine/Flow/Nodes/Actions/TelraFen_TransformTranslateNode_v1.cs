/*
 * Moves the connected Transform by a translation vector each time Main runs. It uses the Translate
 * overload without a Space argument, which moves along the Transform's own axes.
 */
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Transform/Transform Translate (translation)")]
    public class TelraFen_TransformTranslateNode_v1 : TelraFen_UpdatableNode
    {
		[Input(backingValue = ShowBackingValue.Never)] public Transform transform;
		[Input(backingValue = ShowBackingValue.Unconnected)] public Vector3 translation;
		
		public override void Main ()
		{
			NodePort inputPorttranslation = GetInputPort("translation");
			if(inputPorttranslation.Connection != null)
			{
				translation = GetInputValue<Vector3>("translation");
			}
			NodePort inputPorttransform = GetInputPort("transform");
			if(inputPorttransform.Connection != null)
			{
				transform = GetInputValue<Transform>("transform");
			}
			// When no Transform is known the node does nothing.
			if (transform != null)
			{
				transform.Translate(translation);
			}
		}
    }
}
