/*
 * Moves the connected Transform by a translation vector whenever Main runs; it has no output port.
 * The movement is along the Transform's own axes or the world axes, as relativeTo selects.
 */
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Transform/Transform Translate (translation, relativeTo)")]
    public class TelraFen_TransformTranslateNode : TelraFen_UpdatableNode
    {
		[Input(backingValue = ShowBackingValue.Never)] public Transform transform;
		[Input(backingValue = ShowBackingValue.Unconnected)] public Vector3 translation;
		[NodeEnum]public Space relativeTo;
		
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
			if (transform != null)
			{
				// With relativeTo Self and the Transform turned 90 degrees about y, translation
				// (1,0,0) moves it along world (0,0,-1).
				transform.Translate(translation, relativeTo);
			}
		}
    }
}
