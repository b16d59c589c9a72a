/*
 * Moves a target Transform by a direction vector each time the event flow reaches this node, in
 * the local or world space chosen on the node.
 */
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Translate")]
    public class TelraFen_TranslateNode : TelraFen_UpdatableNode
    {
        [Input(backingValue = ShowBackingValue.Never, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public Vector3 direction;
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public Transform target;

        [NodeEnum] public Space space = Space.Self;

        public override void Main()
        {
            if (GetInputPort("target").Connection != null)
            {
                target = GetInputValue<Transform>("target");
            }
            // Unity's bool test on target is false for null or destroyed objects, so nothing moves
            // then. Space.Self moves along the target's own axes and Space.World along the scene
            // axes.
            if (target) target.Translate(GetInputValue<Vector3>("direction"), space);
        }
    }
}
